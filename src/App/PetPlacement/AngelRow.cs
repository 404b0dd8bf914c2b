/*
 * Buff-carrying table row with cost, rank, slot and its own Endpoint.
 */
using App.Net;

namespace App.PetPlacement
{
	public class AngelRow : AttributeParser
	{
		public string Label;
		public Endpoint Cost = new Endpoint();
		public ushort Rank;
		public ushort Slot;
		public string Note;
		public Endpoint Setting = new Endpoint();

		public ushort ModelId;
		// 升级所需物品及数量：loadAngelTable 把第 4 列 "物品:数量" 写进 Cost（Group 是一字节的 Priority2，物品号只留低 8 位）
		public ushort m_itemAid { get { return (ushort)Cost.Group; } }
		public int m_itemCnt { get { return (int)Cost.Packed; } }
		// 品质：表格没有这一列
		public int m_nQuality;

		public string Name
		{
			get { return Label; }
			set { Label = value; }
		}

		public ushort IconCategory
		{
			get { return Rank; }
			set { Rank = value; }
		}

		public ushort IconId
		{
			get { return Slot; }
			set { Slot = value; }
		}

		public string Description
		{
			get { return Note; }
			set { Note = value; }
		}

		public string m_desc
		{
			get { return Note; }
		}

		// 物品不足时每个的补足价格：表格没有这一列（Cost 是所需物品），是这一行自己的 Endpoint
		public Endpoint m_cost
		{
			get { return Setting; }
		}
	}
}
