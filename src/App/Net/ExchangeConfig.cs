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
	}
}
