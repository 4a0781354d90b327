using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour (HighlightUtil). Uses the scene's object or
/// creates one, which goes away with the scene like the coroutines it runs.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
	private static CoroutineManager _instance;

	public static CoroutineManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<CoroutineManager>();
				if (_instance == null)
				{
					_instance = new GameObject("CoroutineManager").AddComponent<CoroutineManager>();
				}
			}
			return _instance;
		}
	}
}
