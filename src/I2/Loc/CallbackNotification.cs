using UnityEngine;

namespace I2.Loc
{
	public class CallbackNotification : MonoBehaviour {

		#region Sample for 'OnModifyLocalization'
		public void OnModifyLocalization ()
		{
			// This code will replace every {PLAYER_COLOR} found in any Localize component with the translation of the Term 'Color/Red'
			// It can be read as 'Modify any Localization to have the Red color'
			if (string.IsNullOrEmpty( Localize.MainTranslation))
				return;
			
			var pColor = LocalizationManager.GetTermTranslation("Color/Red");
			// Replace swaps every occurrence, so a translation with several {PLAYER_COLOR} tokens
			// gets the same colour in each.
			Localize.MainTranslation = Localize.MainTranslation.Replace("{PLAYER_COLOR}", pColor);
		}
		#endregion
	}
}
