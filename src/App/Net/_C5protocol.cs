namespace App.Net
{
	public delegate void IReceiver(int value);

	public delegate void IListener(int value);

	public delegate void IEmitter(Packet packet);

	public delegate void IReporter(int code, object data);

	public delegate void ISink(int value);

	public static class Limits
	{
		public const int Invalid = -1;
		public const int Zero = 0;
		public const int Value8 = 8;
		public const int Value9 = 9;
		public const int Value10 = 10;
		public const int Value11 = 11;
		public const int Value12 = 12;
		public const int Value13 = 13;
		public const int Value14 = 14;
		public const int Value15 = 15;
		public const int Value16 = 16;
		public const int Value17 = 17;
		public const int Value18 = 18;
		public const int Value19 = 19;
		public const int Off = 0;
		public const int On = 1;
		public const int Size256 = 256;
		public const int Size512 = 512;
		public const int Size1024 = 1024;
		public const int Size2048 = 2048;
		public const int Size4096 = 4096;
		public const int Size8192 = 8192;
		public const int Size16384 = 16384;
		public const int Size32768 = 32768;
		public const int Size65536 = 65536;
		public const int Size131072 = 131072;
		public const int Size262144 = 262144;
		public const int Size524288 = 524288;
	}

	public enum Access : int
	{
		Value8192 = 8192,
		Value4096 = 4096,
		Value512 = 512
	}

	[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
	public struct ValueUnion
	{
		[global::System.Runtime.InteropServices.FieldOffset(0)]
		public uint Raw;

		[global::System.Runtime.InteropServices.FieldOffset(0)]
		public byte Byte0;

		[global::System.Runtime.InteropServices.FieldOffset(1)]
		public byte Byte1;

		[global::System.Runtime.InteropServices.FieldOffset(2)]
		public byte Byte2;

		[global::System.Runtime.InteropServices.FieldOffset(3)]
		public byte Byte3;
	}

	public enum ResultCode : ushort
	{
		Value1 = 1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Refresh,
		RefreshAlt,
		RefreshAll,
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
		Value25,
		Value26,
		Value27,
		Value28,
		Value29,
		Value30,
		Value31,
		Value32,
		Value33,
		Value34,
		Value35,
		Value36,
		Value37,
		Value38,
		Value39
	}

	public enum CommandCode : ushort
	{
		Value61441 = 61441,
		Value61442,
		Value61443,
		Value61444,
		Value61445,
		Value61446,
		Value14 = 14,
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
		Value25,
		Value26,
		Value27,
		Value28,
		Value29,
		Value30,
		Value31,
		Value32,
		Value33,
		Value34,
		Value35,
		Value36,
		Value37,
		Value38,
		Value39,
		Value40,
		Value41,
		Value42,
		Value43,
		Value44,
		Value45,
		Value46,
		Value47,
		Value48,
		Value49,
		Value50,
		Value51,
		Value52,
		Value53,
		Value54,
		Value55,
		Value56,
		Value57,
		Value58,
		Value59,
		Value60,
		Value61,
		Value62,
		Value63,
		Value64,
		Value65,
		Value66,
		Value67,
		Value68,
		Value69,
		Value70,
		Value71,
		Value72,
		Value73,
		Value74,
		Value75,
		Value76,
		Value77,
		DynamicRefresh,
		Value79,
		Value80,
		Value81,
		Value82,
		Value83,
		Value84,
		Value85,
		Value86,
		Value87,
		Value88,
		Value89,
		Value90,
		Value91,
		Value92,
		Value93,
		Value94,
		Value95,
		Value96,
		Value97,
		Value98,
		Value99,
		Value100,
		Value101,
		Value102,
		Value103,
		Value104,
		Value105,
		Value106,
		Value107,
		Value108,
		Value109,
		Value110,
		Value111,
		Value112,
		Value113,
		Value114,
		Value115,
		Value116,
		Value117,
		Value118,
		Value119,
		Value375 = 375,
		Value376 = 376
	}

	public interface IHandler
	{
		void Start();

		void Stop();
	}

	public enum Priority2 : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}
}
