namespace App.Display
{
	public enum Rate
	{
		None = 0,
		Value1,
		Value2 = 2,
		Warning = 4,
		Value8 = 8,
		Value16 = 16,
		Value32 = 32,
		Value64 = 64,
		Value128 = 128,
		Value256 = 256,
		Value512 = 512,
		Value1024 = 1024,
		Value2048 = 2048,
		Value4096 = 4096,
		Value8192 = 8192,
		Value16384 = 16384,
		All = 65535
	}

	public enum Bias : byte
	{
		Value0 = 0,
		Value1 = 1
	}

	public enum Channel2 : byte
	{
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3
	}

	public enum Tone : byte
	{
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4,
		Value5 = 5,
		Value6 = 6
	}

	public enum Sample : int
	{
		None = 0,
		Debug2 = 1,
		Info = 2,
		Warning = 4,
		All = 65535
	}

	public enum Pitch : byte
	{
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4
	}

	public enum Pattern : byte
	{
		Value1 = 1,
		Value2 = 2,
		Value4 = 4,
		Value8 = 8,
		Value16 = 16,
		Value32 = 32
	}

	public enum Mix : byte
	{
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3
	}
}
