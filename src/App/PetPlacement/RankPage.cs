/*
 * One page of a ranking board: its entries (null for empty slots), when it was last requested
 * (RequestTime, in GameTime.awh units) and whether a reply has filled it (Filled).
 */
using System.Collections.Generic;

namespace App.PetPlacement
{
	public class RankPage
	{
		public List<TopEntry> Entries = new List<TopEntry>();
		// 很久以前，第一次读取时一定会请求
		public float RequestTime = -999999f;
		public bool Filled;
	}
}
