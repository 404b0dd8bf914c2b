namespace App.PetPlacement
{
	public enum Unit : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9
	}

	public enum Bucket : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Tag : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}

	public enum Marker : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Spread : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10,
		Value11,
		Value12,
		Value13,
		Value14,
		Value15,
		Value16
	}

	public enum Shape : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7
	}

	public enum Level : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10,
		Value11,
		Value12,
		Value13,
		Value14,
		Value15,
		Value16,
		Value17,
		Value18,
		Value19,
		Value20,
		Value21,
		Value22,
		Value23,
		Value24,
		Value25
	}

	public enum Index : int
	{
		Value0,
		Value1,
		Value2,
		Value3
	}

	public enum Volume : ushort
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10,
		Value11,
		Value12,
		Value13
	}

	public enum Switch : byte
	{
		Value0,
		Value1
	}

	public enum Pair : byte
	{
		Value0,
		Value1,
		Value2,
		Value3
	}

	public enum Anchor : byte
	{
		None = 255,
		Value0 = 0,
		Value1,
		Value2,
		Value3
	}

	public enum Stride : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Range2 : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8
	}

	public enum Step : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10,
		Value11,
		Value12,
		Value13
	}

	public enum Gauge : int
	{
		Value0,
		Value1,
		Value2
	}
}
