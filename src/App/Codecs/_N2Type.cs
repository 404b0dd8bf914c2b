using UnityEngine;
using System;
using System.Collections.Generic;

namespace App.Codecs
{
	public enum Grade : byte
	{
		Value0 = 0,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4,
		Value5 = 5
	}

	public enum Bank : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}

	public enum Rung : int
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
		Value13 = 13,
		Value10 = 10,
		Value11 = 11,
		Value12 = 12,
		Value14 = 14,
		Value15 = 15
	}

	public enum Lane : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}

	public enum Bit : byte
	{
		Value1 = 1,
		Value4 = 4,
		Value2 = 2
	}

	public enum Bucket2 : int
	{
		None = -1,
		Value0 = 0,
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
		Value12
	}

	public enum Span : int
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

	public enum Count2 : int
	{
		Value0 = 0,
		Value1 = 1,
		Value2 = 2,
		Value3 = 3,
		Value4 = 4
	}

	public enum Mode2 : ushort
	{
		None = 0,
		Value1 = 1,
		Value2 = 2,
		Value4 = 4,
		Value8 = 8,
		Value16 = 16,
		Value32 = 32,
		Value64 = 64,
		Value256 = 256,
		Value512 = 512,
		All = 65535,
		LowMask = 255,
		HighMask = 65280
	}

	public enum Cell : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Band : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Frame : ushort
	{
		None = 255,
		Value0 = 0,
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
		Value39 = 39,
		Value50 = 50,
		Value40 = 40,
		Value47 = 47,
		Value48 = 48,
		Value49 = 49,
		Value51 = 51,
		Value52 = 52,
		Value53 = 53,
		Value54 = 54,
		Value55 = 55,
		Value56 = 56,
		Value57 = 57,
		Value58 = 58,
		Value59 = 59,
		Value60 = 60,
		Value61 = 61,
		Value62 = 62,
		Value63 = 63,
		Value64 = 64,
		Value66 = 66,
		Value67 = 67,
		Value72 = 72,
		Value74 = 74
	}

	public enum Block : byte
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

	public enum Zone : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Lock : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Tile : byte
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

	public enum Ring : int
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4
	}

	public enum Stack : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Cue : byte
	{
		Value0,
		Value1,
		Value2,
		Value3
	}

	public enum Axis : int
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}

	public enum Tap : byte
	{
		Idle,
		Walk,
		Run
	}

	public enum Pad : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Rail : byte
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

	public enum Key : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Nudge : byte
	{
		Value0,
		Value1
	}

	public enum Hatch : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}

	public enum Tempo : ushort
	{
		Value1 = 1,
		Value2 = 2,
		Value3 = 3
	}

	public enum Glow : int
	{
		Value1 = 1,
		Value2 = 2,
		Value4 = 4,
		Value8 = 8,
		Value16 = 16
	}
}
