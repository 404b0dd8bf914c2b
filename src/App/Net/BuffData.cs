/*
 * Buff row whose status text is its Message, except for the LevelReward id. That id formats the
 * player's level cap, level, gap and an interpolated reward.
 */
using App.Codecs;
using App.PetPlacement;
using Game;
using StringResources;

namespace App.Net
{
	public class BuffData
	{
		public ushort Id;
		public string Name;
		public string Title;
		public string Subtitle;
		public BuffAttachPart AttachPart;
		public bool IsEnabled;
		public string Message;
		public string Hint;
		public string Note;
		public string Footer;
		public string Extra;

		public string StatusText
		{
			get
			{
				if ((Frame)Id == Frame.LevelReward)
				{
					RoleData role = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
					byte cap = role.LevelCap;
					byte level = role.Attributes.Level;
					// The byte operands give an int gap: cap 60 and level 45 give 15, and a level
					// above the cap gives a negative gap.
					int gap = cap - level;
					int reward = Singleton<ActivityRewards>.Instance.InterpolateReward(level, cap);
					return string.Format(StringTable.LevelGapFormat(), (int)cap, (int)level, gap, reward);
				}
				return Message;
			}
		}

		public enum BuffAttachPart : byte
		{
			Foot = 0,
			Head = 1,
			Body = 2,
		}

		public string Icon;
		public string Effect;
		public Group Stacking;
		public string StartText;
		public string EndText;
		public string Sound;
		public string Tip;

		// 表格里的描述就是状态说明
		public string Description
		{
			get { return Message; }
			set { Message = value; }
		}

		public string effectFile
		{
			get { return Effect; }
		}

		public BuffAttachPart effectPosType
		{
			get { return AttachPart; }
		}

		public string shortName
		{
			get { return Name; }
		}

		// 有时限的状态：结束时间按剩余秒数给出
		public bool ars
		{
			get { return IsEnabled; }
		}
	}
}
