/*
 * Dialogue table row: one entry per line of the dialogue, in three parallel lists (speaker name,
 * portrait id and the line itself).
 */
using System.Collections.Generic;

namespace App.Net
{
	public class DialogueData
	{
		public List<string> Speakers = new List<string>();
		public List<ushort> Portraits = new List<ushort>();
		public List<string> Lines = new List<string>();
	}
}
