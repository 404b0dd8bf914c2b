/*
 * Animation table row: the clip name, its group, playback speed and the row that follows it.
 */
using Game;

namespace App.Net
{
	public class AniRow
	{
		public string Name;
		public Group Clips;
		public float Speed;
		public ushort NextId;
	}
}
