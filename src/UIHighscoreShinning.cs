/*
 * Hides the sprite on each enable, and shows it and replays the scale tween from its start
 * whenever InvictusScore fires.
 */
using System;
using UnityEngine;

public class UIHighscoreShinning : MonoBehaviour
{
	private UISprite sprite;
	private TweenScale tween;
	private float checkpointTime;
	private void Awake()
	{
		sprite = GetComponent<UISprite>();
		tween = GetComponent<TweenScale>();
		// Subscribed in Awake and removed in OnDestroy, so the handler also runs while the object
		// is disabled.
		EventManager.InvictusScore += invictusScoreHandler;
	}

	private void OnDestroy()
	{
		EventManager.InvictusScore -= invictusScoreHandler;
	}

	private void OnEnable()
	{
		sprite.enabled = false;
	}

	private void invictusScoreHandler(object sender, EventArgs e)
	{
		sprite.enabled = true;
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
