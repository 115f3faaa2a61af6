/// <summary>
/// The current race's figures, set by the gameplay.
/// </summary>
public static class GameplayData
{
	public static float TotalMeters;
	public static float DistanceMeters;
	public static float ExplosionsMeters;
	public static float ComboMeters;
	public static float TurboMeters;
	public static int SaveMeCount;
}
