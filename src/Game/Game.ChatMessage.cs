/*
 * Holds one chat message: its sequence, channel, two sources with texts and kinds, and a caption.
 * Each label method formats its text with a powerLabels entry when its kind is above zero.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class ChatMessage
	{
		public uint Sequence;
		public string PrimaryText = string.Empty;
		public ChatChannelText.ChatChannel Style;
		public global::App.Codecs.PackedDbId PrimarySource;
		public byte PrimaryKind;
		public global::App.Codecs.PackedDbId FallbackSource;
		public string SecondaryText = string.Empty;
		public byte SecondaryKind;

		public string Caption = string.Empty;

		[SpecialName]
		public string PrimaryLabel()
		{
			// Kind 0 returns the bare text; kind 3 formats powerLabels[3] and PrimaryText through
			// JU().
			if ((PrimaryKind > 0))
			{
				return string.Format(StringResources.StringTable.JU(), Singleton<ActivityRewards>.A.powerLabels[PrimaryKind], PrimaryText);
			}
			return PrimaryText;
		}

		[SpecialName]
		public string SecondaryLabel()
		{
			// Same rule as PrimaryLabel, for the secondary fields.
			if ((SecondaryKind > 0))
			{
				return string.Format(StringResources.StringTable.JU(), Singleton<ActivityRewards>.A.powerLabels[SecondaryKind], this.SecondaryText);
			}
			return SecondaryText;
		}
	}
}
