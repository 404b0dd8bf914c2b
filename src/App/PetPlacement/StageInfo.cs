/*
 * Holds a level plus four uint parameters. level splits into tens and units: level 37 gives stage
 * 3 and step 7. scale and rate start at 1.
 */
namespace App.PetPlacement
{
	public class StageInfo
	{
		public global::App.Codecs.PackedDbId Config;

		public byte level;

		public uint seed;

		public uint offset;

		public uint scale = 1u;

		public uint rate = 1u;

		[System.Runtime.CompilerServices.SpecialName]
		public byte GetStage()
		{
			return (byte)(this.level / 10);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public byte GetStep()
		{
			return (byte)(this.level % 10);
		}

		// 技能可用判断用的四项数值
		public uint ajr
		{
			get { return seed; }
		}

		public uint ajs
		{
			get { return scale; }
		}

		public uint B
		{
			get { return offset; }
		}

		public uint b
		{
			get { return rate; }
		}
	}
}
