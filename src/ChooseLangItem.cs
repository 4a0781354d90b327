/*
 * Marks one language choice in the language window, with a tick shown only for the current
 * language.
 */
using UnityEngine;

public class ChooseLangItem : MonoBehaviour
{
	public string langCode;
	public UISprite langFlag;
	public GameObject tick;

	void Start()
	{
		// At start, the current language's item also reports its code to the window.
		if (langCode == Lang.GetCurrLanguage())
		{
			(WindowManager.instance.GetWindow(WindowUtility.chooseLangWindow) as ChooseLangWindow).SetLang(langCode);
		}
		CheckTick();
	}
	
	/// <summary>
	/// Rechecked on each enable so the tick follows a language change.
	/// </summary>
	void OnEnable()
	{
		CheckTick();
	}
	
	void CheckTick()
	{
		if (langCode == Lang.GetCurrLanguage())
		{
			NGUITools.SetActive(tick, true);
		}
		else
		{
			NGUITools.SetActive(tick, false);
		}
	}
	
	public void SetLang()
	{
		(WindowManager.instance.GetWindow(WindowUtility.chooseLangWindow) as ChooseLangWindow).SetLang(langCode);
		NGUITools.SetActive(tick, true);
	}
}
