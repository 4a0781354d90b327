/*
 * Turns a buy button's highlight on or off by showing its particle object and enabling its
 * TweenScale when present, and records the state in IsHighlight.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour
{
	public bool IsHighlight {get; private set;}
	public GameObject buyButtonParticles;

	public void HightLight(bool light)
	{
		if (light)
		{
			NGUITools.SetActive(buyButtonParticles, true);
			if (GetComponent<TweenScale>() != null)
			{
				GetComponent<TweenScale>().enabled = true;
			}
		}
		else
		{
			NGUITools.SetActive(buyButtonParticles, false);
			if (GetComponent<TweenScale>() != null)
			{
				GetComponent<TweenScale>().enabled = false;
			}
		}
		IsHighlight = light;
	}
}
