/*
 * Client-side record of the buffs on one battle unit, each with its own values and remaining
 * rounds.
 */
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// 这个是客户端内部用数据结构的
	/// </summary>
	public class BuffStatus
	{
		public byte unitIndex;

		public List<BuffEntry> buffs = new List<BuffEntry>();

		public class BuffEntry
		{
			public ushort buffID;

			public uint hp;

			public uint mp;

			public byte remainRound;
		}
	}
}
