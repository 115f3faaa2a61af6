using System;

[Serializable]
public class XPLevel
{
	public int xpRequired;
	public Reward reward = new Reward();

	[Serializable]
	public class Reward
	{
		// None comes first: a default Reward means no reward.
		public enum Type
		{
			None,
			Coins,
			Player
		}

		public Type type;
		public int info;
	}
}
