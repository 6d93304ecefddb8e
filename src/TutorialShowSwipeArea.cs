using UnityEngine;


/// <summary>
/// Assistant to show the swipe area that reminds player to swipe.
/// </summary>
public class TutorialShowSwipeArea : TutorialAssistant {
	
}
