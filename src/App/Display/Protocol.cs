/*
 * Declares the display-side code enums: Rate and Sample are bit flags whose All of 65535 takes in
 * every bit below 2^16, Pattern holds single bits in a byte, and the rest are small consecutive
 * codes.
 */
namespace App.Display
{
	public enum Rate
	{
		None = 0,
		/// <summary>
		/// Error takes 1 from following None, so each flag from Error to f is its own bit; Warning
		/// | Role, for example, is 4 + 1024 = 1028.
		/// </summary>
		Error,
		Info = 2,
		Warning = 4,
		INFO = 8,
		Config = 16,
		Normal = 32,
		HandleMessage = 64,
		MINIMUM = 128,
		Base = 256,
		Npc = 512,
		Role = 1024,
		a = 2048,
		c = 4096,
		e = 8192,
		f = 16384,
		All = 65535,
		// C: ModelLoader's missing model/material/mesh messages
		C = Error
	}

	public enum Bias : byte
	{
		Value0 = 0,
		Value1 = 1
	}

	public enum Channel2 : byte
	{
		REGEDIT = 0,
		EDITPASSWORD = 1,
		RESETKEY = 2,
		RESETEMAIL = 3
	}

	/// <summary>
	/// After the registration success at 0, each change result comes as a success and failure pair,
	/// so 3 and 4 are the key's.
	/// </summary>
	public enum Tone : byte
	{
		RET_REG_SUCC = 0,
		RET_CHPWD_SUCC = 1,
		RET_CHPWD_FAIL = 2,
		RET_CHKEY_SUCC = 3,
		RET_CHKEY_FAIL = 4,
		RET_CHEM_SUCC = 5,
		RET_CHEM_FAIL = 6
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
		A = 0,
		a = 1,
		B = 2,
		b = 3,
		C = 4
	}

	public enum Pattern : byte
	{
		New = 1,
		Hot = 2,
		Recommended = 4,
		Full = 8,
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
