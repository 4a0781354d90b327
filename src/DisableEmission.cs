/*
 * Turns off emission on this object's ParticleSystem timeEmissionOff seconds after it is seen to
 * be playing, checking every half second.
 */
using UnityEngine;
using System.Collections;

public class DisableEmission : MonoBehaviour 
{
	public float timeEmissionOff;

	private ParticleSystem curParticle;

	private void Start ()
	{
		curParticle = GetComponent<ParticleSystem> ();

		StartCoroutine (checkStartPlay ());
	}


	private IEnumerator checkStartPlay() 
	{
		const float CHECK_TIME_WAIT = 0.5f;
		while (true)
		{
			yield return new WaitForSeconds(CHECK_TIME_WAIT);
			// A playback time above zero means the system has started. The polling loop keeps
			// running after this point.
			if (curParticle != null && curParticle.time > 0)
			{
				StartCoroutine (disableEmission ());
				yield return null;
			}
		}

	}
	private IEnumerator disableEmission ()
	{
		yield return new WaitForSeconds (timeEmissionOff);
		if(curParticle != null)
			curParticle.enableEmission = false;
					
	}
}
