/*
 * On an OnClick message, switches to Language only when LocalizationManager has it.
 */
using UnityEngine;

namespace I2.Loc
{
	public class dfSetLanguage : MonoBehaviour
	{
		public string Language;
		
		void OnClick ()
		{
			if (LocalizationManager.HasLanguage(Language))
				LocalizationManager.CurrentLanguage = Language;
		}
	}
}
