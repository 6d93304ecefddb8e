/*
 * Fills one leaderboard row from a LeaderboardScore and hides the row when given null.
 */
using UnityEngine;

public class UIScoreRow : MonoBehaviour {

	public UILabel scorerName;
	public UILabel scorerRank;
	public UILabel scorerScore;
	
	public void UpdateScore(LeaderboardScore le)
	{
		Toggle(le != null);

		if(le == null)
			return;
		
		// The player's own entry shows a localized "You"; other names pass through localization
		// only while signed out.
		if(le.name == ScoreManager.myName)
			scorerName.text = StringHelper.Localize("You");
		else if(GameCenterPlayGamesManager._isAuthenticated)
			scorerName.text = le.name;
		else 
			scorerName.text = StringHelper.Localize(le.name);

		scorerRank.text = le.rank.ToString();
		scorerScore.text = le.timeScore.ToString("0.00");
	}

	public void Toggle(bool isShown = true)
	{
		gameObject.SetActive(isShown);
	}

}
