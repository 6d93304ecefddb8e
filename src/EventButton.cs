/*
 * Hides itself on Awake; Toggle shows or hides the object and always resets it to its parent's
 * origin.
 */
using UnityEngine;

public class EventButton : MonoBehaviour
{
	public EventManager.EventType eventType;

	GameObject _myGO;
	
	[HideInInspector]
	public Transform myTF;
	
	void Awake ()
	{
		_myGO = gameObject;
		myTF = transform;
		
		Toggle(false);
	}

    public void Toggle(bool isShown = true)
    {
		_myGO.SetActive(isShown);
		
		myTF.localPosition = Vector3.zero;
	}
	
}
