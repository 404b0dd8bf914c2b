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

		// 表格读入与各调用处的名字
		public int ModelType
		{
			get { return Level; }
			set { Level = value; }
		}

		// 资源包键名
		public string Prefab
		{
			get { return Tag; }
			set { Tag = value; }
		}

		public string assetBundleName
		{
			get { return Tag; }
		}

		public string BundlePath
		{
			get { return Tag; }
		}

		public string petAsset_ios
		{
			get { return Tag; }
		}

		// 资源包文件名
		public string MeshName
		{
			get { return Code; }
			set { Code = value; }
		}

		public string fileName
		{
			get { return Code; }
		}

		public string BundleKey
		{
			get { return Code; }
		}

		public string petAsset_android
		{
			get { return Code; }
		}

		// 包内的模型名
		public string TextureName
		{
			get { return Title; }
			set { Title = value; }
		}

		public string resourceName
		{
			get { return Title; }
		}

		public string MainAssetName
		{
			get { return Title; }
		}

		public string petAssetName
		{
			get { return Title; }
		}

		public string a
		{
			get { return Title; }
		}

		// 包内的材质名
		public string MaterialName
		{
			get { return Description; }
			set { Description = value; }
		}

		public string extName
		{
			get { return Description; }
		}

		public string SubAssetName
		{
			get { return Description; }
		}

		public string modelPath
		{
			get { return Description; }
		}

		public string B
		{
			get { return Description; }
		}

		public float Scale
		{
			get { return BasePower; }
			set { BasePower = value; }
		}

		public float scale
		{
			get { return BasePower; }
		}

		public float petScale_p
		{
			get { return BasePower; }
		}

		public ushort[] BreastLevels
		{
			get { return SlotsA; }
			set { SlotsA = value; }
		}

		public ushort[] HairLevels
		{
			get { return SlotsB; }
			set { SlotsB = value; }
		}

		public ushort[] ClothLevels
		{
			get { return SlotsC; }
			set { SlotsC = value; }
		}

		public ushort[] CapLevels
		{
			get { return SlotsD; }
			set { SlotsD = value; }
		}

		public ushort[] WeaponLevels
		{
			get { return Indexes; }
			set { Indexes = value; }
		}

		public float Radius
		{
			get { return PowerScale; }
			set { PowerScale = value; }
		}

		public float Height
		{
			get { return Weight; }
			set { Weight = value; }
		}

		public float WalkSpeed
		{
			get { return Cooldown; }
			set { Cooldown = value; }
		}

		public float RunSpeed
		{
			get { return Duration; }
			set { Duration = value; }
		}

		public float TurnSpeed
		{
			get { return Rate; }
			set { Rate = value; }
		}

		// 宠物在第二、第三种形态下的缩放与高度（表里没有这几列）
		public float petScale_ola = 1f;
		public float ola_height;
		public float petScale_hat = 1f;
		public float hat_height;

		public float GetHeight()
		{
			return Weight;
		}

		public float getHeight()
		{
			return Weight;
		}

		public float GetFixHeight()
		{
			return Weight;
		}
	}
}
