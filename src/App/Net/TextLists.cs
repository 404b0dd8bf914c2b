/*
 * Holder of three lists, of names, ids and tags, each starting empty.
 */
using System.Collections.Generic;

namespace App.Net
{
	public class TextLists
	{
		public List<string> Names = new List<string>();
		public List<ushort> Ids = new List<ushort>();
		public List<string> Tags = new List<string>();
	}
}
