using App.Net;

namespace Game
{
	public enum Channel : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Mode : byte
	{
		Value0,
		Value1
	}

	public interface IProtocolHandler
	{
		void onNetProtocol(int connectionId, CommandCode command, object[] args);

		void onLocalProtocol(ResultCode code, object[] args);
	}

	public enum Status : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Phase : byte
	{
		Value0,
		Value1,
		Value2,
		Value3
	}

	public enum Flags : byte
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

	public enum Region : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Kind : byte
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
		Value10
	}

	public enum Stage : byte
	{
		None = 255,
		Value1 = 1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10
	}

	public enum Layer : byte
	{
		None = 255,
		Value0 = 0,
		Value1,
		Value2,
		Value3
	}

	public enum Sort : byte
	{
		None = 255,
		Value0 = 0,
		Value1,
		Value2
	}

	public enum Scope : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}

	public enum Group : byte
	{
		None = 255,
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4,
		Value5 = 5,
		Alt0 = 0,
		Alt1 = 1,
		Alt2 = 2,
		Alt3 = 3,
		Alt4 = 4,
		Alt5 = 5,
		Alt6 = 6
	}

	public enum Tier : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}

	public enum Scale2 : int
	{
		Value0 = 0,
		Value1 = 1,
		Value16 = 16,
		Value256 = 256,
		Value4096 = 4096
	}

	public static class Delimiters
	{
		public const char Slash = '/';
		public const char At = '@';
		public const char OpenBracket = '[';
		public const char CloseBracket = ']';
		public const char Control = '\u0001';
		public const char OpenBrace = '{';
		public const char CloseBrace = '}';
	}

	public enum Option : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}

	public enum Slot : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}

	public enum Selection : byte
	{
		Value0,
		Value1,
		Value2,
		Value3
	}

	public enum Weight : byte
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
		Value10
	}

	public enum Mask : byte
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
		Value10
	}

	public enum Sequence : int
	{
		None = 0,
		Value1 = 1,
		Value2 = 2,
		Value4 = 4,
		Value8 = 8,
		Value16 = 16,
		Value32 = 32,
		Value64 = 64,
		Value128 = 128,
		Value256 = 256,
		All = 65535
	}

	public enum Width : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Depth : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Route : byte
	{
		Value0,
		Value1
	}

	public enum Rank : byte
	{
		None = 255,
		Value0 = 0,
		Value1
	}

	public enum Token : byte
	{
		None = 255,
		Value0 = 0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}
}
