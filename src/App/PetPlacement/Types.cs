/*
 * Declares byte and int code enums: friend-list results, list filters, pages, shop tabs, ranking
 * kinds and several plain counters from 0. Switch, Stride and Range2 give some values a second
 * name, while Tag and Anchor reserve 255 for "none".
 */
namespace App.PetPlacement
{
	public enum Unit : byte
	{
		ADDED_FRIEND,
		REMOVED_FRIEND,
		ADDED_BLACK_LIST,
		REMOVED_BLACK_LIST,
		ADD_FRIEND_ALREADY,
		ADD_FRIEND_OTHER_FRIEND,
		ADD_FRIEND_FULL,
		ADD_BLACK_LIST_FULL,
		REMOVE_FRIEND_NOT_EXIST,
		Singleton
	}

	public enum Bucket : byte
	{
		ALL,
		BLACK_LIST,
		LATE_TOGETHER
	}

	public enum Tag : byte
	{
		ePage0,
		Value1,
		Value2,
		Value3,
		Value4,
		// NONE: Stash.FromSlotIndex's answer for an index past the pages, which no page value can mean (the None = 255 of Layer, Stage and Group)
		NONE = 255
	}

	public enum Marker : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Spread : byte
	{
		Invite,
		Request,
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
		A,
		a,
		B,
		b,
		C,
		c,
		D,
		d,
		E,
		e,
		F,
		f,
		G,
		g,
		H,
		h,
		I,
		i,
		J,
		j,
		K,
		k,
		L,
		l,
		M,
		m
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
		FRIEND,
		BLACK,
		A = FRIEND,
		a = BLACK
	}

	public enum Pair : byte
	{
		Value0,
		Value1,
		Value2,
		Value3
	}

	/// <summary>
	/// None is 255 and Value0 to Value3 take 0 to 3, so an Anchor left at its default is Value0,
	/// not None; a field meant to start unset has to be given None.
	/// </summary>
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
		A,
		GoldShop,
		c,
		Value3,
		Value4,
		Value5,
		Recharge = c
	}

	/// <summary>
	/// d (7) and Value8 (8) have no second name; LEVEL through POWER alias 0 to 6 in order.
	/// </summary>
	public enum Range2 : byte
	{
		A,
		a,
		B,
		b,
		C,
		c,
		D,
		d,
		Value8,
		LEVEL = A,
		COIN = a,
		INGOT = B,
		ANGEL = b,
		STAGE = C,
		POWER2 = c,
		POWER = D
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
		Always,
		OnlyMyFirst,
		Value2
	}
}
