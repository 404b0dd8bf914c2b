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
				return string.Format(StringResources.StringTable.JU(), Singleton<ActivityRewards>.Instance.powerLabels[PrimaryKind], PrimaryText);
			}
			return PrimaryText;
		}

		[SpecialName]
		public string SecondaryLabel()
		{
			// Same rule as PrimaryLabel, for the secondary fields.
			if ((SecondaryKind > 0))
			{
				return string.Format(StringResources.StringTable.JU(), Singleton<ActivityRewards>.Instance.powerLabels[SecondaryKind], this.SecondaryText);
			}
			return SecondaryText;
		}

		// 协议与聊天记录里的名字：发送者、接收者各自的 id / 名字 / 等级，正文在 Caption
		public uint time
		{
			get { return Sequence; }
			set { Sequence = value; }
		}

		public ChatChannelText.ChatChannel channel
		{
			get { return Style; }
			set { Style = value; }
		}

		public ChatChannelText.ChatChannel Channel
		{
			get { return Style; }
			set { Style = value; }
		}

		public ChatChannelText.ChatChannel abr
		{
			get { return Style; }
		}

		public global::App.Codecs.PackedDbId senderId
		{
			get { return PrimarySource; }
			set { PrimarySource = value; }
		}

		public global::App.Codecs.PackedDbId SenderId
		{
			get { return PrimarySource; }
			set { PrimarySource = value; }
		}

		public global::App.Codecs.PackedDbId abs
		{
			get { return PrimarySource; }
		}

		public string senderName
		{
			get { return PrimaryText; }
			set { PrimaryText = value; }
		}

		public string SenderName
		{
			get { return PrimaryText; }
			set { PrimaryText = value; }
		}

		public string abt
		{
			get { return PrimaryText; }
		}

		public byte senderLevel
		{
			get { return PrimaryKind; }
			set { PrimaryKind = value; }
		}

		public byte SenderLevel
		{
			get { return PrimaryKind; }
			set { PrimaryKind = value; }
		}

		public global::App.Codecs.PackedDbId receiverId
		{
			get { return FallbackSource; }
			set { FallbackSource = value; }
		}

		public global::App.Codecs.PackedDbId ReceiverId
		{
			get { return FallbackSource; }
			set { FallbackSource = value; }
		}

		public global::App.Codecs.PackedDbId abv
		{
			get { return FallbackSource; }
		}

		public string receiverName
		{
			get { return SecondaryText; }
			set { SecondaryText = value; }
		}

		public string ReceiverName
		{
			get { return SecondaryText; }
			set { SecondaryText = value; }
		}

		public string abw
		{
			get { return SecondaryText; }
		}

		public byte receiverLevel
		{
			get { return SecondaryKind; }
			set { SecondaryKind = value; }
		}

		public byte ReceiverLevel
		{
			get { return SecondaryKind; }
			set { SecondaryKind = value; }
		}

		public string content
		{
			get { return Caption; }
			set { Caption = value; }
		}

		public string Content
		{
			get { return Caption; }
			set { Caption = value; }
		}

		public string B
		{
			get { return Caption; }
		}

		public string A()
		{
			return PrimaryLabel();
		}

		public string a()
		{
			return SecondaryLabel();
		}
	}
}
