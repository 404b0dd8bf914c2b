/*
 * Keeps one effect parser and one original value for each of ten stages. Weight values 1 to 10 map
 * to slots 0 to 9.
 */
using App.PetPlacement;
using Game;

namespace App.Net
{
	public class StageEffects
	{
		protected AttributeParser[] effectForStages;
		protected uint[] oriValForStages;

		public StageEffects()
		{
			int stageCount = 10;
			effectForStages = new AttributeParser[stageCount];
			for (int i = 0; i < stageCount; i++)
			{
				effectForStages[i] = new AttributeParser();
			}
			oriValForStages = new uint[stageCount];
		}

		public AttributeParser GetEffect(Weight stage)
		{
			// Stage 3 reads slot 2. Stage 0 or a stage above 10 gives null here, 0 in
			// GetOriginalValue and no change in the setters.
			if ((byte)stage >= 1 && (byte)stage <= 10)
			{
				return effectForStages[(byte)stage - 1];
			}
			return null;
		}

		public uint GetOriginalValue(Weight stage)
		{
			if ((byte)stage >= 1 && (byte)stage <= 10)
			{
				return oriValForStages[(byte)stage - 1];
			}
			return 0u;
		}

		public void SetOriginalValue(Weight stage, uint value)
		{
			if ((byte)stage >= 1 && (byte)stage <= 10)
			{
				oriValForStages[(byte)stage - 1] = value;
			}
		}

		public void SetEffectValue(Weight stage, uint value)
		{
			if ((byte)stage >= 1 && (byte)stage <= 10)
			{
				// Writes only the first active entry, so that stage's list must already hold one;
				// the constructor leaves every list empty.
				effectForStages[(byte)stage - 1].ActiveBuffs[0].Amount = value;
			}
		}
	}
}
