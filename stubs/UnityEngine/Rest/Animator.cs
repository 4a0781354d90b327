// Stands in for UnityEngine.Animator and its companions (AnimatorControllerParameter(Type), AnimatorStateInfo,
// RuntimeAnimatorController, StateMachineBehaviour). Nothing is animated: the animator holds the parameters the
// code sets and the state it was told to play. Controllers are blank, so every state is clip-less and counts as
// finished as soon as it is entered (length 0, normalizedTime 1).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	public sealed class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	public struct AnimatorStateInfo
	{
		private readonly float m_Length;
		private readonly float m_NormalizedTime;

		internal AnimatorStateInfo(float length, float normalizedTime)
		{
			m_Length = length;
			m_NormalizedTime = normalizedTime;
		}

		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController()
		{
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class Animator : Behaviour
	{
		private readonly List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		private RuntimeAnimatorController controller;
		private string currentState;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				// A new controller brings its own parameters and starts from no state.
				controller = value;
				parameterList.Clear();
				values.Clear();
				currentState = null;
			}
		}

		public AnimatorControllerParameter[] parameters
		{
			get { return parameterList.ToArray(); }
		}

		private void SetValue(string name, AnimatorControllerParameterType type, object value)
		{
			if (name == null)
				return;
			if (!values.ContainsKey(name))
				parameterList.Add(new AnimatorControllerParameter { name = name, type = type });
			values[name] = value;
		}

		public void SetTrigger(string name)
		{
			SetValue(name, AnimatorControllerParameterType.Trigger, true);
		}

		public void ResetTrigger(string name)
		{
			SetValue(name, AnimatorControllerParameterType.Trigger, false);
		}

		public void SetBool(string name, bool value)
		{
			SetValue(name, AnimatorControllerParameterType.Bool, value);
		}

		public bool GetBool(string name)
		{
			object value;
			return name != null && values.TryGetValue(name, out value) && value is bool && (bool)value;
		}

		public void SetInteger(string name, int value)
		{
			SetValue(name, AnimatorControllerParameterType.Int, value);
		}

		public void SetFloat(string name, float value)
		{
			SetValue(name, AnimatorControllerParameterType.Float, value);
		}

		public void Play(string stateName)
		{
			currentState = stateName;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
		}

		public void StopPlayback()
		{
		}

		// Puts every parameter back to its default and leaves the current state.
		public void Rebind()
		{
			foreach (var parameter in parameterList)
			{
				switch (parameter.type)
				{
					case AnimatorControllerParameterType.Float: values[parameter.name] = parameter.defaultFloat; break;
					case AnimatorControllerParameterType.Int: values[parameter.name] = parameter.defaultInt; break;
					default: values[parameter.name] = parameter.defaultBool; break;
				}
			}
			currentState = null;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(0f, currentState != null ? 1f : 0f);
		}

		// Transitions take no time without clips.
		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		// This animator's own instance of the state behaviour T (Unity makes one per animator); with blank
		// controllers it is made when first asked for. No state is ever entered, so its callbacks never run.
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (var behaviour in behaviours)
			{
				if (behaviour is T)
					return (T)behaviour;
			}
			T created = (T)Activator.CreateInstance(typeof(T), true);
			behaviours.Add(created);
			return created;
		}
	}
}
