/*
 * Each frame shows on the label either the meters still needed to beat the stored highscore or,
 * once InvictusScore fires and turns the label the invictus colour, the total meters run.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIGameplayHighscoreNumber : MonoBehaviour
{
	public Color invictus;
	public Color loser;
	private UILabel label;
	private int dif;
	private bool isInvictus;
	private void Awake()
	{
		label = GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		EventManager.InvictusScore += invictusScoreHandler;
		StartCoroutine(initRace());
	}

	private void OnDisable()
	{
		EventManager.InvictusScore -= invictusScoreHandler;
	}

	private void Update()
	{
		// Highscore 500 with 120.4 meters run gives ceil(379.6) = 380; once past the highscore the
		// value turns negative and is clamped to 0 below.
		dif = !isInvictus ? Mathf.CeilToInt(Database.LoadHighscore() - GameplayData.TotalMeters) : Mathf.CeilToInt(GameplayData.TotalMeters);
		if (dif < 0)
		{
			dif = 0;
		}
		label.text = dif.ToString();
	}

	private void invictusScoreHandler(object sender, EventArgs e)
	{
		label.color = invictus;
		isInvictus = true;
	}

	private IEnumerator initRace()
	{
		// Waits one frame, then, only if SaveMeCount is zero, resets to the loser colour and
		// countdown mode.
		yield return 0;
		if (GameplayData.SaveMeCount == 0)
		{
			label.text = Database.LoadHighscore().ToString();
			label.color = loser;
			isInvictus = false;
		}
	}
}
