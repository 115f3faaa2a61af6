using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CoreConfig", menuName = "Template/CoreConfig", order = 1)]
public class CoreConfig : ScriptableObject
{
	/// <summary>
	/// The playable characters, in the order that reward info indexes them.
	/// </summary>
	public List<string> players = new List<string>();

	private static CoreConfig instance = null;

	/// <summary>
	/// Loads the "CoreConfig" asset from Resources on first use, else creates an empty one.
	/// </summary>
	public static CoreConfig Instance {
		get {
			if (instance == null) {
				instance = Resources.Load ("CoreConfig") as CoreConfig;

				if (instance == null)
					instance = ScriptableObject.CreateInstance<CoreConfig> ();
			}

			return CoreConfig.instance;
		}
	}

	private CoreConfig ()
	{
	}
}
