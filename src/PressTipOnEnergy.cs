/*
 * Shows an energy tooltip on press and keeps its text updated once a second. OnPress builds a
 * normal message and a full-energy message from the current energy count and limit, and
 * CheckEnergy shows one of them. The child label's text is then saved, and onSecondTick rewrites
 * it every second for 60 seconds, adding an m:ss countdown from EnergyManager.leftTime only while
 * energy is below the limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PressTipOnEnergy : MonoBehaviour {

	[SerializeField]
	private GameObject window;

	private UILabel toolTipLabel;
	private string message;
	private string fullEnergyMessage;
	private string textTemp;
	private string leftTime;
	private int time;

	public void OnPress(bool isDown)
	{
		if (isDown)
		{
			message = Locale.Concat("flash:1504088146265", Stock.instance.GetMaterialCount(Stock.ENERGY_SID).ToString(), Stock.instance.energyLimit.ToString()) + "\n" +
			          Locale.Concat("flash:1503913759841", "");
			fullEnergyMessage = Locale.Concat("flash:1504088146265", Stock.instance.GetMaterialCount(Stock.ENERGY_SID).ToString(), Stock.instance.energyLimit.ToString()) + "\n" +
			                    Lang.localeDictionary["flash:1505230147533"];
			CheckEnergy();
			var tipWindowTrans = GetComponentInChildren<UISprite>();
			toolTipLabel = GetComponentInChildren<UILabel>();
			// The shown text is saved so each tick can rebuild it as base text plus countdown
			// rather than appending to it again and again.
			textTemp = toolTipLabel.text;
			tipWindowTrans.transform.parent.localPosition = new Vector3(168, -100, 0);
			StartCoroutine(onSecondTick());
		}
	}

	private void CheckEnergy()
	{
		// A count equal to or above the limit picks the full-energy message; a count below it
		// picks the other one.
		if (Stock.instance.GetMaterialCount(Stock.ENERGY_SID) == Stock.instance.energyLimit || Stock.instance.GetMaterialCount(Stock.ENERGY_SID) > Stock.instance.energyLimit)
		{
			ToolTipManager.instance.ShowToolTipMessage(window, gameObject, fullEnergyMessage, new Vector2(1, 1), new Vector2(0, 50));
		}
		else if (Stock.instance.GetMaterialCount(Stock.ENERGY_SID) < Stock.instance.energyLimit)
		{
			ToolTipManager.instance.ShowToolTipMessage(window, gameObject, message, new Vector2(1, 1), new Vector2(0, 50));
		}
	}

	private IEnumerator onSecondTick()
	{
		for (int i = 0; i < 60; i++)
		{
			time = EnergyManager.instance.leftTime;
			var minutes = (time / 60).ToString();
			// Seconds are zero-padded: leftTime 125 gives minutes 2 and seconds 05, so the label
			// shows 2:05.
			var seconds = ((time % 60) > 9) ? (time % 60).ToString() : "0" + time % 60;
			leftTime = minutes + ":" + seconds;
			if (Stock.instance.GetMaterialCount(Stock.ENERGY_SID) == Stock.instance.energyLimit || Stock.instance.GetMaterialCount(Stock.ENERGY_SID) > Stock.instance.energyLimit)
			{
				toolTipLabel.text = textTemp;
			} else
				toolTipLabel.text = textTemp + leftTime;
			yield return new WaitForSeconds(1);
		}
	}
}
