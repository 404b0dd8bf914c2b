/*
 * Monster table row: name, title, model, level, category and rank, with the accessors the fight
 * and target views read.
 */
using App.Codecs;

namespace App.Net
{
	public class MonsterRow
	{
		public ushort Id;
		public string Name;
		public string Title;
		public ushort ModelId;
		public byte Level;
		public Axis Category;
		public byte Rank;
		// 模型自带特效在 SceneNpcManager.StateLabels 中的序号
		public byte basicSpecialiEffect;

		public ushort model
		{
			get { return ModelId; }
		}

		public byte aoj
		{
			get { return Level; }
		}

		public string ShortName()
		{
			return Name;
		}

		// 目标面板：名字与头像
		public string a()
		{
			return Name;
		}

		public string b()
		{
			return ModelId.ToString();
		}
	}
}
