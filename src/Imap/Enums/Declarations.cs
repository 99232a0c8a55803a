namespace ValroVex.Imap.Enums {
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Body texts type to fetch from server
	/// </summary>
	[DefaultValue(BodyType.None), Flags]
	internal enum BodyType {
		/// <summary>
		/// None is 1 rather than 0, so default(BodyType) is 0, which matches no named member. The
		/// DefaultValue is None (1), so a zero value is not equal to it.
		/// </summary>
		None = 1,
		/// <summary>
		/// Plain text
		/// </summary>
		Text = 2,
		/// <summary>
		/// Html text
		/// </summary>
		Html = 4,
		/// <summary>
		/// TextAndHtml is 2 | 4, which equals 6.
		/// </summary>
		TextAndHtml = Text | Html
	}

	internal enum ContentTransferEncoding {
		Unknown,
		SevenBit,
		EightBit,
		Binary,
		QuotedPrintable,
		Base64
	}

	[DefaultValue(MessageImportance.Normal)]
	internal enum MessageImportance {
		/// <summary>
		/// Normal is listed first, so its value is 0 and default(MessageImportance) is Normal. The
		/// rest follow in falling importance.
		/// </summary>
		Normal,
		High,
		Medium,
		Low
	}

	[DefaultValue(MessageSensitivity.None)]
	internal enum MessageSensitivity {
		None,
		Personal,
		Private,
		CompanyConfidential
	}

	internal enum MessageParseState {
		Headers,
		Flags,
		Parts
	}

	/// <summary>
	/// A bit-flags enumeration defining messages capabilities to fetch from server.
	/// </summary>
	[Flags]
	internal enum MessageFetchState {
		/// <summary>
		/// As with BodyType, None occupies bit 0x01. A zero value means no flag at all, which is
		/// different from None.
		/// </summary>
		None = 0x01,
		Headers = 0x02,
		Body = 0x04
	}

	/// <summary>
	/// Messages browsing modes through the folders tree.
	/// </summary>
	[DefaultValue(FolderTreeBrowseMode.Lazy)]
	internal enum FolderTreeBrowseMode {
		/// <summary>
		/// Messages and their folders are always browsed & cached incrementally.
		/// </summary>
		Lazy,
		/// <summary>
		/// Messages and their folders are completely reloaded also those already cached.
		/// </summary>
		Full
	}

	/// <summary>
	/// The values are distinct bits, but the enum is not marked Flags. Off is 0 and is also the
	/// declared default.
	/// </summary>
	[DefaultValue(IdleState.Off)]
	internal enum IdleState {
		Off = 0x00,
		On = 0x01,
		Paused = 0x02,
		Starting = 0x04
	}
}
