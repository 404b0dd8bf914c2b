/*
 * Effect-carrying row that adds only a level byte and a grade byte.
 */
using App.PetPlacement;

namespace App.Net
{
	public class GemData : AttributeParser
	{
		public byte Level;
		public byte Grade;

		public byte MinLevel
		{
			get { return Level; }
			set { Level = value; }
		}

		public byte MaxLevel
		{
			get { return Grade; }
			set { Grade = value; }
		}

		public byte level
		{
			get { return Level; }
		}

		// 宝石的类型：背包的镶嵌过滤（level）与镶嵌界面（m_gemType）拿同一个孔的类型来比，是同一列
		public byte m_gemType
		{
			get { return Level; }
		}
	}
}
