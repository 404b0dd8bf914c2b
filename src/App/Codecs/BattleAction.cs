using System.Collections.Generic;

namespace App.Codecs
{
	/// <summary>
	/// 战斗行动记录类
	/// </summary>
	public class BattleAction
	{
		/// <summary>
		/// 行动位置
		/// </summary>
		public byte sourceIndex;

		public uint hpChange;

		public uint mpChange;

		/// <summary>
		/// 行动方式
		/// </summary>
		public BattleAction.ActionKind kind = BattleAction.ActionKind.None;

		/// <summary>
		/// 技能ID或道具ID
		/// </summary>
		public ushort skillId = 0;

		/// <summary>
		/// 子行动，如普通攻击或使用符卡
		/// </summary>
		public List<ActionTarget> targets = new List<ActionTarget>(6);

		public bool HasSubActions()
		{
			foreach (ActionTarget target in targets)
			{
				if (target.listSubAction.Count > 0)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasExtraActions()
		{
			foreach (ActionTarget target in targets)
			{
				if (target.listExtraAction.Count > 0)
				{
					return true;
				}
			}
			return false;
		}

		public class ActionTarget
		{
			/// <summary>
			/// 受击位置，0表示自己
			/// </summary>
			public byte targetIndex;

			/// <summary>
			/// 伤害列表
			/// </summary>
			public List<TargetSubAction> listSubAction = new List<TargetSubAction>(3);

			/// <summary>
			/// 技能附加信息
			/// </summary>
			public List<TargetExtraAction> listExtraAction = new List<TargetExtraAction>(3);

			/// <summary>
			/// 技能伤害变化
			/// </summary>
			public class TargetSubAction
			{
				public BattleAction.ResultFlag flag;

				/// <summary>
				/// 血量变化，正值增加，负值减小
				/// </summary>
				public uint hp;

				/// <summary>
				/// 怒气变化，正值增加，负值减小
				/// </summary>
				public uint mp;
			}

			/// <summary>
			/// 技能附带的buff信息
			/// </summary>
			public class TargetExtraAction
			{
				public ushort buffID;

				public byte targetIndex;

				public BattleAction.ResultFlag flag;

				/// <summary>
				/// 血量变化，正值增加，负值减小
				/// </summary>
				public uint hp;

				/// <summary>
				/// 怒气变化，正值增加，负值减小
				/// </summary>
				public uint mp;
			}
		}

		public enum ActionKind : byte
		{
			None,
			UseSkill,
			UseItem
		}

		public enum ResultFlag : byte
		{
			None,
			Miss,
			Failed,
			Invalid,
			Crit,
			AppendBuff,
			RelieveBuff,
			ReplaceBuff,
			TempBuff
		}

		// 解包时写入的名字，与 hpChange 同一个值
		public uint spUse
		{
			get { return hpChange; }
			set { hpChange = value; }
		}
	}
}
