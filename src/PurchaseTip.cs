/*
 * Shows a floating counter label that rises and fades out, together with a particle effect.
 * InitHint spawns the prefab beside a given transform, picks start and end positions and a
 * particle type, then calls ShowHint. ShowHint restarts both tweens, adds to a running total and
 * arms a three-second timer. When that timer fires, OnHintShow resets the total.
 */
using UnityEngine;

public class PurchaseTip : MonoBehaviour 
{
	[SerializeField]
	private TweenPosition tweenPosition;
	[SerializeField]
	private TweenAlpha tweenAlpha;
	[SerializeField]
	private UILabel countLabel;
	private int _currentCount = 0;
	private bool _isFinished = true;
    
    public Vector3 positionFrom;
    public Vector3 positionTo;

	public float alphaFrom;
	public float alphaTo;
    private bool Ready = false;

	public GameObject particle;

	public static void InitHint(Transform parent, int count, bool fromConfirmPanel = false) 
	{
		// The hint is added under the parent's parent, so the given transform must itself have a
		// parent. parent.localPosition is therefore already in the hint's own local space.
		GameObject go = NGUITools.AddChild(parent.parent.gameObject, PrefabsManager.instance.itemSubtrack);
		PurchaseTip purchaseTip = go.gameObject.GetComponent<PurchaseTip>();
		purchaseTip.alphaFrom = 1;
		purchaseTip.alphaTo = 0;
		if(fromConfirmPanel)
		{
			ParticleManager.instance.GenerateParticle(ParticleType.FireworkGreen, parent, new Vector3(0f, 1f, -1f), 10000000);
            go.transform.localPosition = new Vector3(0f, 1.5f, -1f);
			go.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
			purchaseTip.positionFrom = new Vector3(0f, 1.5f, -1f);
			purchaseTip.positionTo = new Vector3(0f, 3f, -1f);
		}
        else 
		{
			purchaseTip.positionFrom = parent.localPosition;
			// Example: a parent at (10, 20, 0) makes the hint rise from (10, 20, 0) to (10, 220,
			// 0).
			purchaseTip.positionTo = parent.localPosition + new Vector3(0, 200, 0);
			purchaseTip.particle = ParticleManager.instance.GenerateParticle(ParticleType.LightAirGreen, parent, new Vector3(), 5);
		}
		purchaseTip.ShowHint(count);
	}

	public void ShowHint(int count) 
	{
		tweenPosition.from = positionFrom;
		tweenPosition.to = positionTo;
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();
		tweenAlpha.from = alphaFrom;
		tweenAlpha.to = alphaTo;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		// Both branches leave exactly one OnHintShow pending, three seconds from now. Calls within
		// that window push the reset back and keep adding to the same total.
		if (_isFinished) 
		{
			_isFinished = false;
			Invoke("OnHintShow", 3);
		} 
		else 
		{
			CancelInvoke("OnHintShow");
			Invoke("OnHintShow", 3);
		}

		// Example: +5 then -8 within one window gives -3, shown in white with no plus sign. A
		// total of 0 shows as a green "+0".
		_currentCount += count;
		if (_currentCount >= 0)
			countLabel.text = "[89FF79FF]+" + _currentCount;
		else
			countLabel.text = "[FFFFFFFF]" + _currentCount;
	}

	private void OnHintShow() 
	{
		_currentCount = 0;
		tweenAlpha.PlayForward();
		_isFinished = true;
	}

	/// <summary>
	/// Disabling the hint destroys its own object and any stored particle, so each hint is used
	/// once.
	/// </summary>
	private void OnDisable()
	{
		Destroy(particle);
		Destroy(gameObject);
	}
}
