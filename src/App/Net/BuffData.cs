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

		public string Effect;

		// 表格第 2、5、7-10 列按上面字段的次序：图标、有无时限、四种数值的描述格式
		public string Icon
		{
			get { return Title; }
			set { Title = value; }
		}

		public Group Stacking
		{
			get { return IsEnabled ? (Group)1 : Group.First; }
			set { IsEnabled = value != Group.First; }
		}

		public string StartText
		{
			get { return Hint; }
			set { Hint = value; }
		}

		public string EndText
		{
			get { return Note; }
			set { Note = value; }
		}

		public string Sound
		{
			get { return Footer; }
			set { Footer = value; }
		}

		public string Tip
		{
			get { return Extra; }
			set { Extra = value; }
		}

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
