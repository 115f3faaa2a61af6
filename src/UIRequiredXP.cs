/*
 * Shows the required XP for the current level as a whole number, refreshed on enable and on level
 * changes.
 */
using UnityEngine;

public class UIRequiredXP : MonoBehaviour {

	private UILabel label;

	void Awake(){
		label = GetComponent<UILabel>();
		// referenced Database.RequiredXP
		EventManager.UpdatedXpLevel += updateXpLevelHandler;
	}

	void OnDestroy(){
		EventManager.UpdatedXpLevel -= updateXpLevelHandler;
	}

	void OnEnable(){
		updateRequiredXP();
	}

	// event UpdatedXpLevel
	private void updateXpLevelHandler(object sender, System.EventArgs e){
		updateRequiredXP();
	}

	private void updateRequiredXP(){
		// Rounds up, so 149.2 displays "150".
		label.text = Mathf.CeilToInt(Database.RequiredXP).ToString();
	}
}
