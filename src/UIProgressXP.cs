/*
 * Scales this object along x as an XP progress bar, recomputed when enabled and on every XP or
 * level change.
 */
using UnityEngine;

public class UIProgressXP : MonoBehaviour {

	/// <summary>
	/// Cached full scale, used once the maximum level is reached.
	/// </summary>
	private Vector3 one = Vector3.one;

	void Awake(){
		// referenced Database.RequiredXP 
		EventManager.UpdatedXpLevel += updateXpLevelHandler;
		// referenced Database.RequiredXP
		EventManager.UpdatedXp += updatedXpHandler;
	}

	void OnDestroy(){
		EventManager.UpdatedXpLevel -= updateXpLevelHandler;
		EventManager.UpdatedXp -= updatedXpHandler;
	}

	void OnEnable(){
		updateRequiredXP();
	}

	// event UpdatedXpLevel
	private void updateXpLevelHandler(object sender, System.EventArgs e){
		updateRequiredXP();
	}

	// event UpdatedXp
	private void updatedXpHandler(object sender, System.EventArgs e){
		updateRequiredXP();
	}

	private void updateRequiredXP(){
		if(Database.LoadLevelXP() < Database.MaxLevelXP){
			// The x scale equals the earned share of the required XP, e.g. 50 XP toward 200 gives
			// 1 - 150/200 = 0.25.
			transform.localScale = new Vector3(1 - (Database.RequiredXP - Database.LoadXP()) / Database.RequiredXP, 1, 1);
		}else{
			transform.localScale = one;
		}
	}
}
