/*
 * Switches between a coin sprite and a "new character" label for an XP reward. It subscribes in
 * Awake and unsubscribes in OnDestroy, so the level event updates it even while disabled, and
 * OnEnable refreshes it.
 */
using UnityEngine;

public class UINextRewardType : MonoBehaviour {

	public UIScreen uiScreen;

	// referenced others
	public UISprite spriteCoin;
	public UILabel labelPlayer;

	void Awake(){
		// referenced Database.RewardXP
		EventManager.UpdatedXpLevel += updateXpLevelHandler;
	}

	void OnDestroy(){
		EventManager.UpdatedXpLevel -= updateXpLevelHandler;
	}

	void OnEnable(){
		// Score hides both on enable and LevelUpXP waits for the event; other screens show the
		// upcoming reward.
		if(uiScreen == UIScreen.Score) disable();
		else if(uiScreen != UIScreen.LevelUpXP) updateReward(Database.RewardXP);
	}

	// event UpdatedXpLevel
	// parameter used in lvlUpScreen
	private void updateXpLevelHandler(object sender, UpdatedXpLevelEventArgs e){
		if(uiScreen == UIScreen.LevelUpXP || uiScreen == UIScreen.Score){
			// Level-up and score screens show the reward just earned, or nothing once the maximum
			// level is reached.
			if(e.LevelDone == Database.MaxLevelXP) disable(); 
			else updateReward(e.RewardDone);
		}else{ 
			updateReward(Database.RewardXP);
		}
	}

	private void updateReward(XPLevel.Reward r){
		// Exactly one of the two elements is enabled for coins or player; None disables both.
		switch(r.type){
			// referencing others
			case XPLevel.Reward.Type.Coins:
				spriteCoin.enabled = true;
				labelPlayer.enabled = false;
				break;
			case XPLevel.Reward.Type.Player:
				spriteCoin.enabled = false;
				labelPlayer.enabled = true;
				labelPlayer.text = getPlayerText(r.info);
				break;
			case XPLevel.Reward.Type.None:
				spriteCoin.enabled = false;
				labelPlayer.enabled = false;
				break;
		}
	}

	private string getPlayerText(int nPlayer){
		// The parameter is unused; level-up and score screens get a two-line message, others a
		// single line.
		if(uiScreen == UIScreen.LevelUpXP || uiScreen == UIScreen.Score) return "NEW CHARACTER" + '\n' + "AVAILABLE!"; else return "NEW CHARACTER";
	}

	private void disable(){
		spriteCoin.enabled = false;
		labelPlayer.enabled = false;
	}

}
