/*
 * Shows a level number on a label, always one above the value passed to updateLevel.
 */
using UnityEngine;

public class UILevelXP : MonoBehaviour
{
	public UIScreen uiScreen;
	private UILabel label;
	private void Awake()
	{
		label = GetComponent<UILabel>();
		EventManager.UpdatedXpLevel += updateXpLevelHandler;
	}

	private void OnDestroy()
	{
		EventManager.UpdatedXpLevel -= updateXpLevelHandler;
	}

	private void OnEnable()
	{
		if (uiScreen != UIScreen.LevelUpXP)
		{
			updateLevel(Database.LoadLevelXP());
		}
	}

	private void updateXpLevelHandler(object sender, UpdatedXpLevelEventArgs e)
	{
		// On the LevelUpXP screen the event's LevelDone is used, so LevelDone 3 displays 5; other
		// screens show the stored level, both here and on enable.
		if (uiScreen == UIScreen.LevelUpXP)
		{
			updateLevel(e.LevelDone + 1);
		}
		else
		{
			updateLevel(Database.LoadLevelXP());
		}
	}

	private void updateLevel(int l)
	{
		label.text = (l + 1).ToString();
	}
}
