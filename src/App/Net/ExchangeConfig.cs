/*
 * Exchange row with chapter, kind, reward and a required and an optional id list, both starting
 * empty.
 */
using System.Collections.Generic;

namespace App.Net
{
	public class ExchangeConfig
	{
		public string Title;
		public ushort Id;
		public ushort Chapter;
		public Priority2 Kind;
		public uint Reward;
		public string Summary;
		public List<ushort> RequiredIds = new List<ushort>();
		public List<ushort> OptionalIds = new List<ushort>();

		// 表格读入的名字与界面读取的名字指向同一份数据
		public string Name
		{
			get { return Title; }
			set { Title = value; }
		}

		// 兑换得到的物品及数量
		public ushort ItemId
		{
			get { return Id; }
			set { Id = value; }
		}

		public ushort Count
		{
			get { return Chapter; }
			set { Chapter = value; }
		}

		// 消耗的货币类型与数量
		public Priority2 CostType
		{
			get { return Kind; }
			set { Kind = value; }
		}

		public uint CostValue
		{
			get { return Reward; }
			set { Reward = value; }
		}

		// 消耗的材料ID与对应数量
		public List<ushort> MaterialIds
		{
			get { return RequiredIds; }
		}

		public List<ushort> SeriesIds
		{
			get { return OptionalIds; }
		}

		// 最后一列：兑换界面的分页名
		public string Description
		{
			get { return Summary; }
			set { Summary = value; }
		}

		public string TabName
		{
			get { return Summary; }
		}

		public List<ushort> CostItemIds
		{
			get { return RequiredIds; }
		}

		public List<ushort> CostCounts
		{
			get { return OptionalIds; }
		}

		public ushort a
		{
			get { return Chapter; }
		}

		public ushort aqe
		{
			get { return Id; }
		}

		public Priority2 aqf
		{
			get { return Kind; }
		}

		public uint aqg
		{
			get { return Reward; }
		}

		public List<ushort> aqh
		{
			get { return RequiredIds; }
		}

		public List<ushort> aqi
		{
			get { return OptionalIds; }
		}

		public ushort targetParam1
		{
			get { return Id; }
		}
	}
}
