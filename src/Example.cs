/*
 * Starts Umeng analytics with logging on when the scene begins, then draws two buttons that report
 * starting or finishing a level under one fixed level name.
 */
using UnityEngine;  
using Umeng;

/// <summary>
/// 关卡的自定义事件，主要是统计玩家玩游戏的流程,可以结合结束GameObject procedureFinish一起使用，测试工程中没有增加此项功能。
/// </summary>
public class Example : MonoBehaviour {  
	
	void Start () {
		Analytics.StartWithAppKeyAndChannelId("app key", "App Store");
		Analytics.SetLogEnabled(true);
	}
	
	void  OnGUI (){  
		if (GUI.Button (new Rect (150, 100, 500, 100), "StartLevel")){  
			GA.StartLevel("your level name");
		}  
		if (GUI.Button (new Rect (150, 300, 500, 100), "FinishLevel")){  
			GA.FinishLevel("your level name");
		}  
	} 
}  
