/*
 * On enable, shows how many meters remain to the highscore, e.g. 500 - 320 = 180; hides them once
 * reached.
 */
using UnityEngine;

public class UISaveMeHighscore : MonoBehaviour {
	public UILabel amount;
	public GameObject elements;

	void OnEnable(){
		if(GameplayData.TotalMeters >= Database.LoadHighscore()){
			elements.SetActive(false);
		} else {
			elements.SetActive(true);
			amount.text = Mathf.CeilToInt(Database.LoadHighscore() - GameplayData.TotalMeters).ToString(); }
	}
}
