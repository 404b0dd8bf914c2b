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
		public string Target;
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
				// The bounds are MinLevel and MaxLevel (the quest table's columns 7 and 8), both
				// inclusive: with 10 and 20, level 20 passes and 21 fails.
				return level >= MinLevel && level <= MaxLevel;
			}
		}

		public class RewardSlot
		{
			public Priority2 rewardFlag;
			public ushort rewardID;
			public ushort rewardNum;
		}

		// 任务表导入奖励、任务说明读奖励时用的名字
		public class qp : RewardSlot
		{
		}

		public class RewardEntry : qp
		{
		}

		public ushort NpcId;
		public ushort SubmitNpcId;
		public ushort SceneId;
		public ushort Chapter;
		public Game.Group Extra;
		// 前置任务与后续任务
		public ushort C;
		public ushort b;
		public bool aqx;

		public Bit MissionType;

		// 任务目标：类型、ID、数量
		public Tile PrerequisiteType
		{
			get { return Kind; }
			set { Kind = value; }
		}

		public ushort PrerequisiteId
		{
			get { return Order; }
			set { Order = value; }
		}

		public ushort PrerequisiteCount
		{
			get { return Priority; }
			set { Priority = value; }
		}

		public string AcceptText
		{
			get { return Hint; }
			set { Hint = value; }
		}

		public string ProgressText
		{
			get { return Start; }
			set { Start = value; }
		}

		public string CompleteText
		{
			get { return Finish; }
			set { Finish = value; }
		}

		public ushort aqn
		{
			get { return Id; }
		}

		public string aqo
		{
			get { return Name; }
		}

		public Bit aqp
		{
			get { return MissionType; }
		}

		public Tile aqr
		{
			get { return Kind; }
		}

		// 目标位置 "场景:x:y:z"
		public string aqs
		{
			get { return Target; }
		}

		public string m_missionArg1
		{
			get { return Target; }
		}

		public List<RewardSlot> aqt
		{
			get { return Rewards; }
		}

		public string aqu
		{
			get { return Hint; }
		}

		public string aqv
		{
			get { return Finish; }
		}

		public string aqw
		{
			get { return Start; }
		}

		// 交任务的NPC（MissionManager：完成后寻路到 B，无 B 则自动提交）
		public ushort B
		{
			get { return SubmitNpcId; }
		}

		// 接任务的NPC（MissionManager：可接任务寻路到 a；TableLoader 把任务挂在 NpcId 下）
		public ushort a
		{
			get { return NpcId; }
		}

		public ushort d
		{
			get { return Order; }
		}

		public ushort E
		{
			get { return Priority; }
		}

		public int m_type
		{
			get { return Chapter; }
		}

		public bool A()
		{
			return IsInLevelRange;
		}
	}
}
