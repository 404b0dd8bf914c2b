/*
 * Declares small level codes: Priority counts 0 to 13, Toggle is Off/On, and Direction and
 * Orientation hold a sign, -1, 0 or 1.
 */
namespace App.Levels
{
	public enum Priority : int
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

	public enum Toggle : int
	{
		Off,
		On
	}

	public enum Direction : int
	{
		Backward = -1,
		None = 0,
		Forward = 1
	}

	public enum Orientation : int
	{
		Negative = -1,
		Neutral = 0,
		Positive = 1
	}
}
