/*
 * One ranking-board entry as the server sends it: the role's name, id and level, its partner
 * (race and stage give the PetRow key, as in Creature.FormId), its angel level, deepest stage and
 * power. The ranking screen reads it under its own names.
 */
using App.Codecs;
using App.Net;
using Game;

namespace App.PetPlacement
{
	public class TopEntry
	{
		public string name;
		public PackedDbId id;
		public Flags race;
		public Weight sex;
		public byte level;
		public ushort stageLevel;
		public uint power;
		// 天使等级
		public byte favorableImp;

		public string roleName
		{
			get { return name; }
		}

		public PackedDbId dbid
		{
			get { return id; }
		}

		public byte roleLevel
		{
			get { return level; }
		}

		public ushort progStageID
		{
			get { return stageLevel; }
		}

		public uint value
		{
			get { return power; }
		}

		public string getDisplayName()
		{
			return name;
		}

		// 伙伴的模型：PetRow 的键是 种族×1000 + 阶段
		public ushort getCurModelID()
		{
			ushort formId = (ushort)((byte)race * 1000 + (byte)sex);
			if (Singleton<TableLoader>.Instance.HasRow<PetRow>(formId))
			{
				return Singleton<TableLoader>.Instance.GetRow<PetRow>(formId).ModelId;
			}
			return 0;
		}

		public byte getAngelCoin()
		{
			return favorableImp;
		}

		// 天使的模型：AngelRow 按天使等级
		public ushort getIdleModelID()
		{
			if (Singleton<TableLoader>.Instance.HasRow<AngelRow>(favorableImp))
			{
				return Singleton<TableLoader>.Instance.GetRow<AngelRow>(favorableImp).ModelId;
			}
			return 0;
		}
	}
}
