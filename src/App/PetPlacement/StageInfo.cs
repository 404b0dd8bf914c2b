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
	}
}
