/*
 * Shows or hides one object depending on whether the next XP reward exists, refreshing when
 * enabled and whenever the XP level changes.
 */
using UnityEngine;

public class UINextReward : MonoBehaviour {

	public GameObject obj;

	void Awake(){
		// referenced Database.RewardXP
		EventManager.UpdatedXpLevel += updateXpLevelHandler;
	}

	void OnDestroy(){
		EventManager.UpdatedXpLevel -= updateXpLevelHandler;
	}

	void OnEnable(){
		updateReward();
	}

	// event UpdatedXpLevel
	private void updateXpLevelHandler(object sender, System.EventArgs e){
		updateReward();
	}
	
	private void updateReward(){
		// Coins and Player both show obj and None hides it; a type without a case leaves obj as it
		// was.
		switch(Database.RewardXP.type){
			case XPLevel.Reward.Type.Coins:
				obj.SetActive(true);
				break;
			case XPLevel.Reward.Type.Player:
				obj.SetActive(true);
				break;
			case XPLevel.Reward.Type.None:
				obj.SetActive(false);
				break;
		}
	}
}
