/*
 * Sets the title to "SCORE TO BEAT" one frame after enabling or after each StartRace event, and to
 * "NEW HIGH SCORE" when InvictusScore fires.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIGameplayHighscoreTitle : MonoBehaviour
{
	private UILabel label;
	private void Awake()
	{
		label = GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		EventManager.StartRace += startRaceHandler;
		EventManager.InvictusScore += invictusScoreHandler;
		StartCoroutine(initRace());
	}

	private void OnDisable()
	{
		EventManager.StartRace -= startRaceHandler;
		EventManager.InvictusScore -= invictusScoreHandler;
	}

	private void startRaceHandler(object sender, StartRaceEventArgs e)
	{
		StartCoroutine(initRace());
	}

	private void invictusScoreHandler(object sender, EventArgs e)
	{
		label.text = "NEW HIGH SCORE";
	}

	private IEnumerator initRace()
	{
		// The one-frame wait comes before SaveMeCount is read; a nonzero count leaves the current
		// text as it is.
		yield return 0;
		if (GameplayData.SaveMeCount == 0)
		{
			label.text = "SCORE TO BEAT";
		}
	}
}
