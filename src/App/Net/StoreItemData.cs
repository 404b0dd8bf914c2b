/*
 * Flat store item row of id, category, quality, price, stock, limit and display fields, with no
 * logic.
 */
using App.PetPlacement;

namespace App.Net
{
	public class StoreItemData
	{
		public ushort Id;
		public ushort Type;
		public Stride Category;
		public ushort Level;
		public Priority2 Quality;
		public uint Price;
		public uint Stock;
		public uint Limit;
		public string Name;
		public ushort Group;
		public string Icon;
		public bool IsHidden;
		public bool IsStackable;
		public byte Rank;
		public ushort Sort;
		public ushort Weight;

		public uint EndTime;
		public Game.Group Badge;
		// 服务器刷新（RefsShp）的剩余可售数量；服务器没有列出的商品不限量
		public ushort c = ushort.MaxValue;

		// 表格各列与界面读取的字段是同一份数据
		public ushort ItemId
		{
			get { return Type; }
			set { Type = value; }
		}

		public ushort Count
		{
			get { return Level; }
			set { Level = value; }
		}

		public Priority2 Currency
		{
			get { return Quality; }
			set { Quality = value; }
		}

		public uint StartTime
		{
			get { return Stock; }
			set { Stock = value; }
		}

		public string Title
		{
			get { return Name; }
			set { Name = value; }
		}

		public string Description
		{
			get { return Icon; }
			set { Icon = value; }
		}

		public byte Discount
		{
			get { return Rank; }
			set { Rank = value; }
		}

		public ushort SortOrder
		{
			get { return Sort; }
			set { Sort = value; }
		}

		public ushort A
		{
			get { return Id; }
		}

		public ushort a
		{
			get { return Type; }
		}

		public Stride apt
		{
			get { return Category; }
		}

		public Priority2 apu
		{
			get { return Quality; }
		}

		public uint apv
		{
			get { return Price; }
		}

		public uint apw
		{
			get { return Stock; }
		}

		public uint apx
		{
			get { return EndTime; }
		}

		public string aqa
		{
			get { return Name; }
		}

		// 购买时展示角色模型
		public bool aqb
		{
			get { return IsStackable; }
		}

		// 表的第 12 列（读入的字段按表列的次序与类型排列：…、Icon 为第 10 列、IsHidden 与 IsStackable 为第 11、12 列的开关、Rank 为第 13 列）
		public Game.Group Highlight
		{
			get { return IsStackable ? (Game.Group)1 : (Game.Group)0; }
			set { IsStackable = value != 0; }
		}
	}
}
