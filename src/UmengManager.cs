using UnityEngine;  

//Onapplicationquit想用访问 可以由UmengManager 继承类访问
public class UmengManager: MonoBehaviour
{  
	//是否是暂停的，通过调用OnapplicationPause获取
	private bool isPause = true;

	/// <summary>
	/// Survives scene loads, so pause and resume are reported for the whole app lifetime.
	/// </summary>
	void Start () {
		DontDestroyOnLoad(transform.gameObject);
		Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
		
	}
	
	/// <summary>
	/// The engine tells whether the app is pausing or resuming, and that is reported.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		isPause = pauseStatus;
		if (isPause) {
			Umeng.Analytics.onPause();
		} else {
			Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
		} 
	}
	void OnApplicationQuit() {
		Umeng.Analytics.onKillProcess();
	}
}  
