/*
 * Fills the UIPopupList with the source's languages, preselects the current one or else the first
 * entry, and switches LocalizationManager to whatever is picked.
 */
using UnityEngine;

namespace I2.Loc
{
	public class LanguagePopup : MonoBehaviour 
	{
		public LanguageSource Source;

		void Start ()
		{
			var mList = GetComponent<UIPopupList>();
			mList.items = Source.GetLanguages();
			EventDelegate.Add(mList.onChange, OnValueChange );
			
			var idx = mList.items.IndexOf(LocalizationManager.CurrentLanguage);
			mList.value = mList.items[ idx>=0 ? idx : 0 ];
		}
		
		public void OnValueChange()
		{
			LocalizationManager.CurrentLanguage = UIPopupList.current.value;
		}
	}
}
