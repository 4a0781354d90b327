/*
 * Each time this object is enabled, every UITweener on the same GameObject is rewound and played
 * forward.
 */
using UnityEngine;

public class PlayTweenOnEnable : MonoBehaviour {
	
	void OnEnable()
	{
		var tweens = GetComponents<UITweener>();
		foreach (var t in tweens)
		{
			t.ResetToBeginning();
			t.PlayForward();
		}
	}

}
