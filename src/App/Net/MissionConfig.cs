/*
 * Mission row with level, count, text and reward fields; IsInLevelRange checks the local player's
 * level against two of them.
 */
using System.Collections.Generic;
using App.Codecs;

namespace App.Net
{
	public class MissionConfig
	{
		public ushort Id;
		public string Name;
		public Bit Target;
		public ushort MinLevel;
		public ushort MaxLevel;
		public ushort Step;
		public ushort Count;
		public ushort Group;
		public ushort MaxRank;
		public Tile Kind;
		public ushort Order;
		public ushort Priority;
		public string Description;
		public string Hint;
		public string Start;
		public string Finish;
		public bool IsRepeatable;
		public List<RewardSlot> Rewards = new List<RewardSlot>();

		public bool IsInLevelRange
		{
			get
			{
				byte level = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Attributes.Level;
				// The bounds come from Group and MaxRank, not MinLevel/MaxLevel, and both are
				// inclusive: with 10 and 20, level 20 passes and 21 fails.
				return level >= Group && level <= MaxRank;
			}
		}

		public class RewardSlot
		{
			public Priority2 rewardFlag;
			public ushort rewardID;
			public ushort rewardNum;
		}
	}
}
