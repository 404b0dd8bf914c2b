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
		// 升级所需物品及数量
		public ushort m_itemAid;
		public int m_itemCnt;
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

		// 物品不足时每个的补足价格
		public Endpoint m_cost
		{
			get { return Cost; }
		}
	}
}
