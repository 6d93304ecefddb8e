/*
 * Extends the language popup with a leading System Language entry and localized display names. The
 * popup shows translated names while the languages list keeps the raw ones at the same indexes, so
 * a picked entry is mapped back by position; the system entry instead follows the device language.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class LanguagePopupHack : MonoBehaviour 
{
	public LanguageSource Source;
	UIPopupList mList;
	List<string> languages = new List<string> ();

	void Start ()
	{
		mList = GetComponent<UIPopupList> ();
		mList.items = Source.GetLanguages ();
		mList.items.Insert (0, StringHelper.Localize("System Language"));
		
		for (int i=0; i<mList.items.Count; ++i)
			languages.Add (mList.items [i]);
		
		EventDelegate.Add (mList.onChange, OnValueChange);
		
		// Matched before the names below are localized, while entries still equal
		// LocalizationManager's raw names.
		var idx = mList.items.IndexOf (LocalizationManager.CurrentLanguage);
		mList.value = mList.items [idx >= 0 ? idx : 0];
		
		//--[ Localize the Popup ]-------------
		for (int i=1; i<mList.items.Count; ++i)
			mList.items[i] = StringHelper.Localize(mList.items[i]);
	}

	public void OnValueChange ()
	{
		if (UIPopupList.current.value == StringHelper.Localize("System Language"))
			SelectSystemLanguage ();
		else
		{
			var idx = mList.items.IndexOf (UIPopupList.current.value);
			LocalizationManager.CurrentLanguage = languages [idx];
		}
		
		// Entry 0 is relabeled in the newly chosen language.
		mList.items [0] = StringHelper.Localize("System Language");
	}
	
	void SelectSystemLanguage ()
	{
		// Set the initial language based on
		var systemLanguage = Application.systemLanguage.ToString();
		
		// Fix Chinese language to use Traditional or Simplified
		if (systemLanguage == "ChineseSimplified")
			systemLanguage = "Chinese (Simplified)";
		if (systemLanguage == "ChineseTraditional")
			systemLanguage = "Chinese (Traditional)";
		
		var validLanguage = LocalizationManager.GetSupportedLanguage(systemLanguage);
		// An unsupported device language leaves the current language as it was.
		if (!string.IsNullOrEmpty (validLanguage))
			LocalizationManager.CurrentLanguage = validLanguage;
		else
			return;
	}
}
