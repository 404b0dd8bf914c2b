/*
 * Table row whose text is built on demand: a difficulty label from the local player's level minus
 * Offset, and a name from CustomName or else the ModelData row at NameId.
 */
using App.Codecs;
using App.Net;
using Game;

namespace App.PetPlacement
{
	public class MercenaryRow
	{
		public ushort Id;
		public string Suffix;
		public string CustomName;
		public ushort NameId;
		public Flags Job;
		public Axis Faction;
		public byte Offset;

		public string RoleText
		{
			get
			{
				Player player = MonoSingleton<SceneMng>.Instance.m_localPlayer;
				if (player != null)
				{
					// The byte operands promote to int, so level 8 with Offset 10 passes −2.
					return Singleton<LinkTextFormatter>.Instance.GetDifficultyText(player.m_roleInfo.Attributes.Level - Offset, 3);
				}
				return string.Empty;
			}
		}

		public string FullLabel
		{
			get { return RoleText + Suffix; }
		}

		public string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(CustomName))
				{
					return CustomName;
				}
				ModelData model = Singleton<TableLoader>.Instance.GetRow<ModelData>(NameId);
				if (model != null)
				{
					return model.Description;
				}
				return string.Empty;
			}
		}

		// 表格读入与各调用处的名字
		public string Name
		{
			get { return CustomName; }
			set { CustomName = value; }
		}

		public string Description
		{
			get { return Suffix; }
			set { Suffix = value; }
		}

		public ushort ModelId
		{
			get { return NameId; }
			set { NameId = value; }
		}

		public ushort model
		{
			get { return NameId; }
		}

		public Flags Element
		{
			get { return Job; }
			set { Job = value; }
		}

		public Axis Category
		{
			get { return Faction; }
			set { Faction = value; }
		}

		// 等级
		public byte Rank
		{
			get { return Offset; }
			set { Offset = value; }
		}

		public byte aoq
		{
			get { return Offset; }
		}

		// 身上常驻特效（SceneNpcManager.StateLabels 的下标），表里没有这一列
		public int m_basicSpecialiEffect;

		public string a()
		{
			return DisplayName;
		}

		// 头像：模型行的模型名
		public string B()
		{
			ModelData model = Singleton<TableLoader>.Instance.GetRow<ModelData>(NameId);
			if (model != null)
			{
				return model.Title;
			}
			return string.Empty;
		}
	}
}
