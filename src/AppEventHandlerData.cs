/*
 * Holds the game's build, store, product, notification and achievement settings in one asset, read
 * through a lazily loaded singleton. The platform-neutral properties such as BundleId, GameName
 * and LeaderboardId return the Android fields, so the Free, Full and iOS values are only stored
 * and edited here. Product entries pair a store id with an analytics label. Player entries add a
 * price currency, a coin reward and coin cost arrays for each upgrade kind.
 */
using UnityEngine;
using System;


[ExecuteInEditMode]
[CreateAssetMenu(fileName = "AppEventHandlerData", menuName = "Template/AppEventHandlerData", order = 1)]
public class AppEventHandlerData : ScriptableObject
{
	//GAME Configuration Settings
	[Header ("Hay que configurar este campo antes de auto-configurar el juego.")]
	public string codeGame = "D030";
	/// <summary>
	/// The account property returns only accountAndroid, so this field is not read anywhere in this
	/// class.
	/// </summary>
	public Account accountiOS = Account.Wellanor;
	public Account accountAndroid = Account.Wellanor;


	public string bundleVersionFree = "1.0.0";
	public string bundleVersionFull = "1.0.0";
	public string bundleVersionAndroid = "1.0.0";


	public int bundleVersionCodeAndroid = 1;
	public string bundleIdFree = "com.Car.Speed.Racing.CSR";
	public string bundleIdFull = "com.Car.Speed.Racing.CSR";
	public string bundleIdAndroid = "com.Car.Speed.Racing.CSR";
	public string gameNameFree = "Car Speed Racing";
	public string gameNameFull = "Car Speed Racing";
	public string gameNameAndroid = "Car Speed Racing";
	public string companyNameiOS = "AlleTro Apps S.L";
	public string companyNameAndroid = "Wellanor Games";

	public string leaderboardIdFree = "gc.topspeedrunnerfree.wellanorgames.com";
	public string leaderboardIdFull = "gc.topspeedrunnerfree.wellanorgames.com";
	public string leaderboardIdAndroid = "gc.topspeedrunnerfree.wellanorgames.com";


	/// <summary>
	/// Products currencies.
	/// </summary>
	public enum PrizeType
	{
		Free,
		Coins,
		Euros
	}


	// iOS products.
	public ProductData unlockAllProduct;
	public ProductData noAdsProduct;


	/// <summary>
	/// The player products.
	/// </summary>
	public PlayerData[] playerProducts = new PlayerData[4];
	/// <summary>
	/// Both arrays default to four entries, but only playerProducts is exposed through the
	/// PlayerProducts property.
	/// </summary>
	public PlayerData[] playerProductsFullVersion = new PlayerData[4];


	/// <summary>
	/// Delays in seconds, paired by index with notificationsText, and both arrays hold seven
	/// entries; for example, 2 * 24 * 60 * 60 = 172800, which is two days.
	/// </summary>
	private int[] notificationsTime = { 2 * 24 * 60 * 60, 5 * 24 * 60 * 60, 7 * 24 * 60 * 60, 15 * 24 * 60 * 60, 2074000, 30 * 24 * 60 * 60, 60 * 24 * 60 * 60 };
	private string[] notificationsText = { "This is crazy! What is going on?",
		"What?! Someone just beat your high score!",
		"WOOOW! There is some heavy competition, Can you handle it?!",
		"OMG! How did you do that?! Show me your skills!",
		"How is this possible?! Check out!",
		"Hey! Its time to play!",
		"OMG?! Someone just beat your high score!"};


	public Texture2D[] dummyIconsCrossPromotion;
	public string[] Achievements = { "achievement_slow", "achievement_regular", "achievement_fast", "achievement_faster", "achievement_the_fastest" };
	/// <summary>
	/// Holds five score thresholds, one for each Achievements entry at the same index, so the two
	/// arrays must stay the same length.
	/// </summary>
	public int[] AchievementPoints = { 5000, 15000, 30000, 45000, 60000 };


		
	/// <summary>
	/// Serializable so that Unity saves these nested entries inside the asset and shows them in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class ProductData
	{
		public string productId;
		public string analytic;
	}

	/// <summary>
	/// Player product information.
	/// </summary>
	[Serializable]
	public class PlayerData : ProductData
	{
		/// <summary>
		/// The money prize type.
		/// </summary>
		public PrizeType prize;
		/// <summary>
		/// Enables coins also be restored.
		/// </summary>
		public bool coinsWithRestore;
		/// <summary>
		/// Coins returned when the player buys the product.
		/// </summary>
		public int coins;
		/// <summary>
		/// Coin costs for the player speed upgrades.
		/// </summary>
		public int[] upgradeSpeedCoins;
		/// <summary>
		/// Coin costs for the player turbo upgrades.
		/// </summary>
		public int[] upgradeTurboCoins;
		/// <summary>
		/// Coin costs for the player combo upgrades.
		/// </summary>
		public int[] upgradeComboCoins;
		/// <summary>
		/// Coin costs for the player hit power upgrades.
		/// </summary>
		public int[] upgradeHitCoins;
	}

	public enum Account
	{
		None,
		AlleTro,
		Wellanor,
		Dradarel,
		JalviTra
	}

	public Account account {
		get { return accountAndroid;}
	}
	public string BundleVersion {
		get { return bundleVersionAndroid; }
	}
	public string BundleId {
		get { return bundleIdAndroid; }
	}
	public string GameName {
		get { return gameNameAndroid; }
	}
	public string CompanyName {
		get { return companyNameAndroid; }
	}
	public string LeaderboardId {
		get { return leaderboardIdAndroid; }
	}
	public PlayerData[] PlayerProducts {
		get { return playerProducts; }
	}
	/// <summary>
	/// Returns the private array itself rather than a copy, so a caller that writes into it changes
	/// the shared settings for everyone.
	/// </summary>
	public int[] NotificationsTime {
		get { return notificationsTime; }
	}
	public string[] NotificationsText {
		get { return notificationsText; }
	}



	private static AppEventHandlerData instance = null;

	public static AppEventHandlerData Instance {
		get {
			// The asset is loaded once from Resources and cached. If it is missing, CreateInstance
			// builds an instance that holds the field defaults shown above.
			if (instance == null) {
				instance = Resources.Load ("AppEventHandlerData") as AppEventHandlerData;

				if (instance == null)
					instance = ScriptableObject.CreateInstance<AppEventHandlerData> ();
			}

			return AppEventHandlerData.instance;
		}
	}

	/// <summary>
	/// A private constructor stops other code from using new; Unity still creates instances through
	/// CreateInstance and asset loading.
	/// </summary>
	private AppEventHandlerData ()
	{
	}
}
