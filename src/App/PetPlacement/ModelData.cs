/*
 * Table row of model settings; the text, slot arrays and timings are kept as loaded.
 */
namespace App.PetPlacement
{
	public class ModelData
	{
		public int Level;
		public string Tag;
		public string Code;
		public string Title;
		public string Description;
		public float BasePower;
		public ushort[] SlotsA;
		public ushort[] SlotsB;
		public ushort[] SlotsC;
		public ushort[] SlotsD;
		public ushort[] Indexes;
		public float PowerScale;
		public float Weight;
		public float Cooldown;
		public float Duration;
		public float Rate;

		/// <summary>
		/// Recomputed on each read: BasePower 20 × PowerScale 1.5 gives 30.
		/// </summary>
		public float EffectivePower
		{
			get { return BasePower * PowerScale; }
		}
	}
}
