/*
 * Holds one battle moment, made of unit buff states and the actions taken; IsEmpty is true only
 * when both lists are empty.
 */
using System.Collections.Generic;

namespace App.Codecs
{
	public class BattleSnapshot
	{
		/// <summary>
		/// 当前状态
		/// </summary>
		public List<Game.BuffStatus> states = new List<Game.BuffStatus>(6);

		/// <summary>
		/// 出手记录
		/// </summary>
		public List<BattleAction> actions = new List<BattleAction>(8);

		public bool IsEmpty()
		{
			return 0 == states.Count && 0 == actions.Count;
		}
	}
}
