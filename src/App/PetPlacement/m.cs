/*
 * One page of a ranking board: its entries (null for empty slots), when it was last requested
 * (ahj, in GameTime.awh units) and whether a reply has filled it (ahk).
 */
using System.Collections.Generic;

namespace App.PetPlacement
{
	public class m
	{
		public List<TopEntry> A = new List<TopEntry>();
		// 很久以前，第一次读取时一定会请求
		public float ahj = -999999f;
		public bool ahk;
	}
}
