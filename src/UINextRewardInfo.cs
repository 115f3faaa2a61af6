/*
 * Fills a label with the coin amount of an XP reward; which reward it uses depends on the screen
 * it sits on.
 */
using UnityEngine;

public class UINextRewardInfo : MonoBehaviour {
	
	public UIScreen uiScreen;

	private UILabel label;

	void Awake(){
		label = GetComponent<UILabel>();
		// referenced Database.RewardXP
		EventManager.UpdatedXpLevel += updateXpLevelHandler;
	}

	void OnDestroy(){
		EventManager.UpdatedXpLevel -= updateXpLevelHandler;
	}

	void OnEnable(){
		// Score starts blank and LevelUpXP shows nothing until the level event delivers the reward
		// just earned; other screens read the upcoming reward.
		if(uiScreen == UIScreen.Score) disable();
		else if(uiScreen != UIScreen.LevelUpXP) updateReward(Database.RewardXP);
	}
	
	// event UpdatedXpLevel
	// parameter used in lvlUpScreen and Score
	private void updateXpLevelHandler(object sender, UpdatedXpLevelEventArgs e){
		if(uiScreen == UIScreen.LevelUpXP || uiScreen == UIScreen.Score){
			// At the maximum level there is no further reward, so the label is cleared instead of
			// reading the event's reward.
			if(e.LevelDone == Database.MaxLevelXP) label.text = string.Empty; 
			else updateReward(e.RewardDone);
		}else{
			updateReward(Database.RewardXP);
		}
	}

	private void updateReward(XPLevel.Reward r){
		// Only coin rewards with a nonzero amount produce text, e.g. info 50 gives "+50"; player
		// rewards leave it blank.
		if(r.info == 0 || r.type != XPLevel.Reward.Type.Coins) label.text = string.Empty;
		else label.text = "+" + r.info;
	}

	private void disable(){
		label.text = string.Empty;
	}

}
