/*
 * Lazily created singleton with two private handlers that write debug log lines for speed-window
 * requests and animal deaths; it keeps no other state.
 */
using UnityEngine;

public class AnimalController
{
	private static AnimalController _instance;
	
	private AnimalController()
	{
	}
	
	public static AnimalController Instance
	{
		get 
		{ 
			if (_instance == null)
			{
				_instance = new AnimalController();
			}
			
			return _instance;
		}
	}
	
	private void OnSpeedWindowRequired(int animalSid, int currentTime)
	{
		CustomLogger.DebugLogger.Log (null, string.Format("OnSpeedWindowRequired. Animal sid: {0}; animal time: {1}",
			animalSid, currentTime));
	}
	
	private void OnAnimalDied(GameObject animal)
	{
		CustomLogger.DebugLogger.Log (null, string.Format("Animal died. Animal sid: {0}",
			animal.GetComponent<Unit>().sid));
	}
}
