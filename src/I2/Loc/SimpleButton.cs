/*
 * Turns a mouse release on its collider into an optional OnClick message.
 */
using UnityEngine;

namespace I2.Loc
{
	public class SimpleButton : MonoBehaviour {

		public void OnMouseUp() {
			gameObject.SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
