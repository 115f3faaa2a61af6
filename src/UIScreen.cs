/// <summary>
/// The screen a widget sits on; Menu stands for every screen but Score and LevelUpXP.
/// </summary>
public enum UIScreen
{
	Menu,
	Score,
	LevelUpXP
}
