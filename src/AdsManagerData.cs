/*
 * Stores per-platform ad ids in an asset and hands them out through a lazily loaded singleton.
 */
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "AdsManagerData", menuName = "Template/AdsManagerData", order = 1)]
public class AdsManagerData : ScriptableObject
{
	//iOS
	public string iOS_admobPremiumAdUnit    = string.Empty;

	//Android
	public string android_admobPremiumAdUnit    = string.Empty;

	//iOS
	public string iOS_revmobId = string.Empty;
	//Android
	public string  android_revmobId= string.Empty;

	public string RevmobId {
		// Returns the Android id on every platform; the iOS field is never read in this class.
		get { return android_revmobId; }
	}




	private static AdsManagerData instance = null;

	public static AdsManagerData Instance {
		get {
			if (instance == null) {
				instance = Resources.Load ("AdsManagerData") as AdsManagerData;

				// With no asset under Resources, a blank instance is cached instead, so ids read
				// as empty strings rather than null.
				if (instance == null)
					instance = ScriptableObject.CreateInstance<AdsManagerData> ();
			}

			return AdsManagerData.instance;
		}
	}

	private AdsManagerData ()
	{
	}
}
