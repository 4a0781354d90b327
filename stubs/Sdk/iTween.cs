// Stand-in for iTween (the tweening library, global class iTween with its Hash, EaseType and
// LoopType). Each call adds an iTween component to the target; the component runs the tween over
// the engine stand-in's frames (Update, Time.deltaTime) from the Hash keys the game passes:
// time, speed, delay, easetype (also spelt "easytype"; an EaseType or its name), looptype,
// position/x/y/z, scale, amount, path, movetopath, islocal, space, color, from/to, name,
// onupdate and oncomplete with their -target and -params. Key names are matched without regard
// to case. When a tween ends, oncomplete is called by name on the oncompletetarget (default the
// tweened object), as Unity's SendMessage does; a looping tween never ends by itself.
// A new tween of the same kind on the same object replaces the one running there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInCubic,
		easeInOutBack,
		easeInOutBounce,
		easeInOutElastic,
		easeInOutSine,
		easeInQuart,
		easeOutCubic,
		easeOutElastic,
		easeOutQuad,
		easeOutSine,
		linear,
		spring
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	/// <summary>
	/// The kind of tween: "move", "scale", "rotate", "punch", "shake", "color" or "value".
	/// </summary>
	public string type;

	private static readonly System.Random shakeRandom = new System.Random();

	private string method;
	private Hashtable args;
	private bool running;
	private bool halted;
	private bool reverse;
	private float delayLeft;
	private float duration;
	private float percentage;
	private Func<float, float> ease;
	private LoopType loopType;
	private bool isLocal;
	private bool worldSpace;
	private string tweenName;

	// move, scale and value tweens: the values at both ends; a move along a path uses the points.
	private Vector3 startVector;
	private Vector3 endVector;
	private Vector3[] pathPoints;
	// rotate, punch and shake tweens: the amount, and the offset applied so far.
	private Vector3 amount;
	private Vector3 appliedOffset;
	// color tweens: the renderers and text meshes coloured, their first colours, the last colour.
	private List<Component> colorTargets;
	private Color[] startColors;
	private Color endColor;
	// value tweens.
	private object fromValue;
	private object toValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return hashTable;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
			hashTable.Add(args[i], args[i + 1]);
		return hashTable;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", "to", args);
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, "move", "from", args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", "to", args);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, "scale", "from", args);
	}

	/// <summary>
	/// Amounts are whole turns: "z", 1 turns the object once round its z axis.
	/// </summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", "by", args);
	}

	public static void PunchPosition(GameObject target, Hashtable args)
	{
		Launch(target, "punch", "position", args);
	}

	public static void PunchRotation(GameObject target, Hashtable args)
	{
		Launch(target, "punch", "rotation", args);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, "punch", "scale", args);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, "shake", "position", args);
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		ColorTo(target, Hash("color", color, "time", time));
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, "color", "to", args);
	}

	/// <summary>
	/// Runs a number, vector or colour from "from" to "to", handing each step to "onupdate".
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", "to", args);
	}

	/// <summary>
	/// Stops every tween running on the object, where it stands.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Halt();
	}

	private static void Launch(GameObject target, string type, string method, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogError("Tween Error: no target for " + type + " " + method);
			return;
		}
		Hashtable cleanArgs = new Hashtable();
		foreach (DictionaryEntry entry in args)
			cleanArgs[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		if (!cleanArgs.ContainsKey("easetype") && cleanArgs.ContainsKey("easytype"))
			cleanArgs["easetype"] = cleanArgs["easytype"];

		foreach (iTween other in target.GetComponents<iTween>())
		{
			if (other.type == type && other.method == method)
				other.Halt();
		}

		iTween tween = target.AddComponent<iTween>();
		tween.Setup(type, method, cleanArgs);
	}

	private void Setup(string tweenType, string tweenMethod, Hashtable tweenArgs)
	{
		type = tweenType;
		method = tweenMethod;
		args = tweenArgs;
		tweenName = args.ContainsKey("name") ? args["name"].ToString() : type + method;
		duration = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
		delayLeft = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
		ease = EaseFunction(args.ContainsKey("easetype") ? args["easetype"] : null);
		loopType = args.ContainsKey("looptype") ? ToLoopType(args["looptype"]) : LoopType.none;
		isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		worldSpace = args.ContainsKey("space") && args["space"] is Space && (Space)args["space"] != Space.Self;

		// A "from" tween puts the object at its starting point at once and runs back to where it was.
		if (method == "from")
		{
			if (type == "move")
			{
				endVector = GetPosition();
				startVector = ReadVector("position", endVector);
				SetPosition(startVector);
			}
			else if (type == "scale")
			{
				endVector = transform.localScale;
				startVector = ReadVector("scale", endVector);
				transform.localScale = startVector;
			}
		}
	}

	private void Update()
	{
		if (halted)
			return;
		if (delayLeft > 0f)
		{
			delayLeft -= Time.deltaTime;
			if (delayLeft > 0f)
				return;
		}
		if (!running)
		{
			Begin();
			running = true;
			if (halted)
				return;
		}

		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		percentage += reverse ? -step : step;
		if ((!reverse && percentage < 1f) || (reverse && percentage > 0f))
		{
			Apply(percentage);
			return;
		}

		percentage = reverse ? 0f : 1f;
		Apply(percentage);
		switch (loopType)
		{
			case LoopType.loop:
				percentage = 0f;
				appliedOffset = Vector3.zero;
				Apply(0f);
				break;
			case LoopType.pingPong:
				reverse = !reverse;
				break;
			default:
				CallBack("oncomplete", args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null);
				Halt();
				break;
		}
	}

	/// <summary>
	/// Reads the starting values once the delay is over, as the object stands then.
	/// </summary>
	private void Begin()
	{
		switch (type)
		{
			case "move":
				if (method == "to")
					BeginMove();
				break;
			case "scale":
				if (method == "to")
				{
					startVector = transform.localScale;
					endVector = ReadVector("scale", startVector);
				}
				break;
			case "rotate":
				amount = ReadVector("amount", Vector3.zero) * 360f;
				break;
			case "punch":
			case "shake":
				amount = ReadVector("amount", Vector3.zero);
				break;
			case "color":
				BeginColor();
				break;
			case "value":
				fromValue = args["from"];
				toValue = args["to"];
				break;
		}
	}

	private void BeginMove()
	{
		startVector = GetPosition();
		if (args.ContainsKey("path") && args["path"] != null)
		{
			List<Vector3> points = new List<Vector3>();
			if (args["path"] is Transform[])
			{
				foreach (Transform point in (Transform[])args["path"])
					points.Add(isLocal ? point.localPosition : point.position);
			}
			else
			{
				points.AddRange((Vector3[])args["path"]);
			}
			bool moveToPath = !args.ContainsKey("movetopath") || Convert.ToBoolean(args["movetopath"]);
			if (moveToPath && points.Count > 0 && points[0] != startVector)
				points.Insert(0, startVector);
			if (points.Count == 0)
			{
				Debug.LogError("Tween Error: empty path for " + tweenName);
				Halt();
				return;
			}
			pathPoints = points.ToArray();
			if (args.ContainsKey("speed"))
			{
				float length = 0f;
				for (int i = 1; i < pathPoints.Length; i++)
					length += (pathPoints[i] - pathPoints[i - 1]).magnitude;
				duration = length / ToFloat(args["speed"]);
			}
			return;
		}
		endVector = ReadVector("position", startVector);
		if (args.ContainsKey("speed"))
			duration = (endVector - startVector).magnitude / ToFloat(args["speed"]);
	}

	private void BeginColor()
	{
		colorTargets = new List<Component>();
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
			colorTargets.Add(renderer);
		foreach (TextMesh textMesh in GetComponentsInChildren<TextMesh>())
			colorTargets.Add(textMesh);
		startColors = new Color[colorTargets.Count];
		for (int i = 0; i < colorTargets.Count; i++)
			startColors[i] = GetColor(colorTargets[i]);

		endColor = args.ContainsKey("color") ? (Color)args["color"] : (startColors.Length > 0 ? startColors[0] : Color.white);
		if (args.ContainsKey("r"))
			endColor.r = ToFloat(args["r"]);
		if (args.ContainsKey("g"))
			endColor.g = ToFloat(args["g"]);
		if (args.ContainsKey("b"))
			endColor.b = ToFloat(args["b"]);
		if (args.ContainsKey("a"))
			endColor.a = ToFloat(args["a"]);
	}

	private void Apply(float t)
	{
		switch (type)
		{
			case "move":
				SetPosition(pathPoints != null ? PointOnPath(ease(t)) : Interpolate(startVector, endVector, ease(t)));
				break;
			case "scale":
				transform.localScale = Interpolate(startVector, endVector, ease(t));
				break;
			case "rotate":
				transform.Rotate(ApplyOffset(amount * ease(t)));
				break;
			case "punch":
				ApplyPunch(t);
				break;
			case "shake":
				ApplyShake(t);
				break;
			case "color":
				float colorStep = ease(t);
				for (int i = 0; i < colorTargets.Count; i++)
				{
					Color from = startColors[i];
					SetColor(colorTargets[i], new Color(
						from.r + (endColor.r - from.r) * colorStep,
						from.g + (endColor.g - from.g) * colorStep,
						from.b + (endColor.b - from.b) * colorStep,
						from.a + (endColor.a - from.a) * colorStep));
				}
				break;
			case "value":
				CallBack("onupdate", InterpolateValue(ease(t)));
				return;
		}
		if (args.ContainsKey("onupdate"))
			CallBack("onupdate", args.ContainsKey("onupdateparams") ? args["onupdateparams"] : null);
	}

	/// <summary>
	/// A punch swings out towards the amount and back, dying away, and ends where it began.
	/// </summary>
	private void ApplyPunch(float t)
	{
		float swing = t <= 0f || t >= 1f ? 0f : (float)(Math.Sin(t * Math.PI * 6.0) * (1.0 - t));
		Vector3 delta = ApplyOffset(amount * swing);
		switch (method)
		{
			case "position":
				transform.position += worldSpace ? delta : transform.rotation * delta;
				break;
			case "rotation":
				transform.Rotate(delta);
				break;
			case "scale":
				transform.localScale += delta;
				break;
		}
	}

	/// <summary>
	/// A shake jumps about at random within the amount, less and less, and ends where it began.
	/// </summary>
	private void ApplyShake(float t)
	{
		Vector3 offset = Vector3.zero;
		if (t > 0f && t < 1f)
		{
			float left = 1f - t;
			offset = new Vector3(
				amount.x * left * (float)(shakeRandom.NextDouble() * 2.0 - 1.0),
				amount.y * left * (float)(shakeRandom.NextDouble() * 2.0 - 1.0),
				amount.z * left * (float)(shakeRandom.NextDouble() * 2.0 - 1.0));
		}
		Vector3 delta = ApplyOffset(offset);
		if (isLocal)
			transform.localPosition += delta;
		else
			transform.position += delta;
	}

	/// <summary>
	/// For tweens that add to the object: the change from the offset applied so far to this one.
	/// </summary>
	private Vector3 ApplyOffset(Vector3 offset)
	{
		Vector3 delta = offset - appliedOffset;
		appliedOffset = offset;
		return delta;
	}

	private Vector3 PointOnPath(float t)
	{
		int last = pathPoints.Length - 1;
		if (last == 0)
			return pathPoints[0];
		float position = Math.Clamp(t, 0f, 1f) * last;
		int segment = Math.Min((int)position, last - 1);
		float u = position - segment;
		Vector3 p1 = pathPoints[segment];
		Vector3 p2 = pathPoints[segment + 1];
		Vector3 p0 = segment > 0 ? pathPoints[segment - 1] : p1 + (p1 - p2);
		Vector3 p3 = segment + 2 <= last ? pathPoints[segment + 2] : p2 + (p2 - p1);
		// Catmull-Rom: the curve passes through every point of the path.
		float u2 = u * u;
		float u3 = u2 * u;
		return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2 + (p1 * 3f - p0 - p2 * 3f + p3) * u3) * 0.5f;
	}

	private object InterpolateValue(float t)
	{
		if (fromValue is Color)
		{
			Color from = (Color)fromValue;
			Color to = (Color)toValue;
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
		if (fromValue is Vector3)
			return Interpolate((Vector3)fromValue, (Vector3)toValue, t);
		if (fromValue is Vector2)
		{
			Vector2 from = (Vector2)fromValue;
			Vector2 to = (Vector2)toValue;
			return from + (to - from) * t;
		}
		float fromNumber = ToFloat(fromValue);
		return fromNumber + (ToFloat(toValue) - fromNumber) * t;
	}

	private static Vector3 Interpolate(Vector3 from, Vector3 to, float t)
	{
		return from + (to - from) * t;
	}

	private Vector3 GetPosition()
	{
		return isLocal ? transform.localPosition : transform.position;
	}

	private void SetPosition(Vector3 position)
	{
		if (isLocal)
			transform.localPosition = position;
		else
			transform.position = position;
	}

	/// <summary>
	/// The vector under the key (a Vector3, a Vector2 or a Transform), else the given one, with any
	/// "x", "y" and "z" keys put in its place.
	/// </summary>
	private Vector3 ReadVector(string key, Vector3 vector)
	{
		if (args.ContainsKey(key))
		{
			object value = args[key];
			if (value is Transform)
				vector = key == "scale" ? ((Transform)value).localScale : (isLocal ? ((Transform)value).localPosition : ((Transform)value).position);
			else if (value is Vector2)
				vector = (Vector2)value;
			else
				vector = (Vector3)value;
		}
		if (args.ContainsKey("x"))
			vector.x = ToFloat(args["x"]);
		if (args.ContainsKey("y"))
			vector.y = ToFloat(args["y"]);
		if (args.ContainsKey("z"))
			vector.z = ToFloat(args["z"]);
		return vector;
	}

	private static Color GetColor(Component target)
	{
		if (target is SpriteRenderer)
			return ((SpriteRenderer)target).color;
		if (target is TextMesh)
			return ((TextMesh)target).color;
		return ((Renderer)target).material.color;
	}

	private static void SetColor(Component target, Color color)
	{
		if (target is SpriteRenderer)
			((SpriteRenderer)target).color = color;
		else if (target is TextMesh)
			((TextMesh)target).color = color;
		else
			((Renderer)target).material.color = color;
	}

	private void Halt()
	{
		if (halted)
			return;
		halted = true;
		Destroy(this);
	}

	/// <summary>
	/// Calls the method named under the key (e.g. "oncomplete") on the object under key + "target"
	/// (default the tweened object), as Unity's SendMessage does: on every script of that object that
	/// has it, with the value when it takes one; a method that returns IEnumerator is started as a
	/// coroutine.
	/// </summary>
	private void CallBack(string key, object value)
	{
		if (!args.ContainsKey(key) || args[key] == null)
			return;
		string methodName = args[key].ToString();
		GameObject receiver = args.ContainsKey(key + "target") && args[key + "target"] is GameObject ? (GameObject)args[key + "target"] : gameObject;
		if (receiver == null)
			return;
		foreach (MonoBehaviour script in receiver.GetComponents<MonoBehaviour>())
		{
			if (script == null)
				continue;
			MethodInfo target = FindMessage(script.GetType(), methodName, value);
			if (target == null)
				continue;
			object result = target.Invoke(script, target.GetParameters().Length == 0 ? null : new object[] { value });
			if (result is IEnumerator)
				script.StartCoroutine((IEnumerator)result);
		}
	}

	private static MethodInfo FindMessage(Type scriptType, string methodName, object value)
	{
		MethodInfo withoutValue = null;
		for (Type t = scriptType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (candidate.Name != methodName)
					continue;
				ParameterInfo[] parameters = candidate.GetParameters();
				if (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
					return candidate;
				if (parameters.Length == 0 && withoutValue == null)
					withoutValue = candidate;
			}
		}
		return withoutValue;
	}

	private static float ToFloat(object value)
	{
		return Convert.ToSingle(value);
	}

	private static LoopType ToLoopType(object value)
	{
		if (value is LoopType)
			return (LoopType)value;
		LoopType parsed;
		return Enum.TryParse(value.ToString(), true, out parsed) ? parsed : LoopType.none;
	}

	/// <summary>
	/// The easing curve named by the value (an EaseType or its name); without one, iTween's
	/// default, a fast start slowing exponentially to the end.
	/// </summary>
	private static Func<float, float> EaseFunction(object value)
	{
		EaseType easeType;
		if (value is EaseType)
			easeType = (EaseType)value;
		else if (value == null || !Enum.TryParse(value.ToString(), true, out easeType))
			return t => t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);

		switch (easeType)
		{
			case EaseType.easeInCubic:
				return t => t * t * t;
			case EaseType.easeOutCubic:
				return t => (t - 1f) * (t - 1f) * (t - 1f) + 1f;
			case EaseType.easeInQuart:
				return t => t * t * t * t;
			case EaseType.easeOutQuad:
				return t => 1f - (1f - t) * (1f - t);
			case EaseType.easeOutSine:
				return t => (float)Math.Sin(t * Math.PI / 2.0);
			case EaseType.easeInOutSine:
				return t => (float)(-(Math.Cos(Math.PI * t) - 1.0) / 2.0);
			case EaseType.easeInOutBack:
				return t =>
				{
					const double overshoot = 1.70158 * 1.525;
					double x = 2.0 * t;
					if (x < 1.0)
						return (float)(x * x * ((overshoot + 1.0) * x - overshoot) / 2.0);
					x -= 2.0;
					return (float)((x * x * ((overshoot + 1.0) * x + overshoot) + 2.0) / 2.0);
				};
			case EaseType.easeInOutBounce:
				return t => t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
			case EaseType.easeOutElastic:
				return t =>
				{
					if (t <= 0f || t >= 1f)
						return t <= 0f ? 0f : 1f;
					return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((10.0 * t - 0.75) * (2.0 * Math.PI / 3.0)) + 1.0);
				};
			case EaseType.easeInOutElastic:
				return t =>
				{
					if (t <= 0f || t >= 1f)
						return t <= 0f ? 0f : 1f;
					double period = 2.0 * Math.PI / 4.5;
					if (t < 0.5f)
						return (float)(-(Math.Pow(2.0, 20.0 * t - 10.0) * Math.Sin((20.0 * t - 11.125) * period)) / 2.0);
					return (float)(Math.Pow(2.0, -20.0 * t + 10.0) * Math.Sin((20.0 * t - 11.125) * period) / 2.0 + 1.0);
				};
			case EaseType.spring:
				// Overshoots the end and settles back on it.
				return t => (float)((Math.Sin(t * Math.PI * (0.2 + 2.5 * t * t * t)) * Math.Pow(1.0 - t, 2.2) + t) * (1.0 + 1.2 * (1.0 - t)));
			default:
				return t => t;
		}
	}

	private static float BounceOut(float t)
	{
		const float strength = 7.5625f;
		const float width = 2.75f;
		if (t < 1f / width)
			return strength * t * t;
		if (t < 2f / width)
		{
			t -= 1.5f / width;
			return strength * t * t + 0.75f;
		}
		if (t < 2.5f / width)
		{
			t -= 2.25f / width;
			return strength * t * t + 0.9375f;
		}
		t -= 2.625f / width;
		return strength * t * t + 0.984375f;
	}
}
