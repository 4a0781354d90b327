using UnityEngine;

/// <summary>
/// Base for components that exist once in a scene: Instance finds the scene's object on first use
/// and finds it again after that object is destroyed (a destroyed component compares as null).
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}
}
