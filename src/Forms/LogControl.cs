/*
 * A details-view ListView that shows log messages, one row per line, with each row using the icon
 * and colours of its severity. Write splits the content into lines and builds an item for each
 * line. It then raises Writing, which lets handlers replace or cancel the item, and adds each item
 * that is kept before scrolling to it. Icons come from an internal image list that is rebuilt
 * whenever a custom image changes, with bundled images used when a custom image is null.
 * CaptureDebug connects the control to Fault.DebugLogging, and Dispose disconnects it before
 * releasing the image list.
 */
using ValroVex.Properties;
using ValroVex.Quamezo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
	[ToolboxBitmap(typeof(ListView))]
	internal class LogControl : ListView
	{
		#region SERVER

		/// <summary>
		/// Once this is set, Clear, Write, the image setters and CaptureDebug do nothing.
		/// </summary>
		private bool m_disposed;

		private readonly ImageList m_il = new ImageList();
		private const string s_information = "Information";
		private const string s_warning = "Warning";
		private const string s_error = "Error";
		private Image m_information;
		private Image m_warning;
		private Image m_error;

		private bool m_captureDebug;

		#endregion

		#region COMPONENT

		public LogControl() : base()
		{
			m_il.ColorDepth = ColorDepth.Depth32Bit;
			m_il.ImageSize = new Size(16, 16);
			// This goes through the new SmallImageList setter, which swaps null for the internal
			// image list, so each item's ImageKey resolves to a severity icon.
			SmallImageList = null;

			View = View.Details;
			HeaderStyle = ColumnHeaderStyle.None;

			// The base Clear removes the columns too, so this override re-adds the single message
			// column.
			Clear();

			LabelWrap = false;
			FullRowSelect = true;
			HideSelection = false;

			MultiSelect = false;

			SetIcons();
		}

		protected override void Dispose(Boolean disposing)
		{
			if (m_disposed == false)
			{
				// This must run before m_disposed is set, because the CaptureDebug setter returns
				// early once the control is disposed. Turning capture off detaches the handler
				// from the static Fault.DebugLogging event.
				CaptureDebug = false;

				m_il.Dispose();

				m_disposed = true;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region CLEAR

		public void Clear()
		{
			if (m_disposed) return;

			base.Clear();

			// The starting width is the control width minus 24; OnSizeChanged later refits the
			// column to the client area.
			Columns.Add("Messaggio", "Messaggio", Width - 24);
		}

		#endregion

		#region READY

		[Description("ImageList delle icone piccole")]
		[Category("Behavior"), DefaultValue(null)]
		public new ImageList SmallImageList
		{
			get { return base.SmallImageList; }
			set
			{
				// Setting null brings back the internal image list rather than leaving no images.
				base.SmallImageList = value == null ? m_il : value;
			}
		}

		private void SetIcons()
		{
			// The images are re-added under the same three keys, so existing items keep their
			// icons through their ImageKey.
			m_il.Images.Clear();
			m_il.Images.Add(s_information, m_information ?? PNGx16.other_information);
			m_il.Images.Add(s_warning, m_warning ?? PNGx16.cursor_warning);
			m_il.Images.Add(s_error, m_error ?? PNGx16.cursor_navigate_cross_red);
		}

		[Description("Immagine di informazione")]
		[Category("Appearance"), DefaultValue(null)]
		public Image InformationImage
		{
			get { return m_information; }
			set
			{
				if (m_disposed == false)
				{
					// Assigning the same instance again skips the rebuild.
					if (value == m_information) return;
					m_information = value;
					SetIcons();
				}
			}
		}

		[Description("Immagine di avvertimento")]
		[Category("Appearance"), DefaultValue(null)]
		public Image WarningImage
		{
			get { return m_warning; }
			set
			{
				if (m_disposed == false)
				{
					if (value == m_warning) return;
					m_warning = value;
					SetIcons();
				}
			}
		}

		[Description("Immagine di errore")]
		[Category("Appearance"), DefaultValue(null)]
		public Image ErrorImage
		{
			get { return m_error; }
			set
			{
				if (m_disposed == false)
				{
					if (value == m_error) return;
					m_error = value;
					SetIcons();
				}
			}
		}

		[Description("Colore del testo di informazione")]
		[Category("Appearance"), DefaultValue(typeof(Color), "WindowText")]
		public Color InformationForeColor { get; set; } = Color.FromKnownColor(KnownColor.WindowText);

		[Description("Colore del fondo di informazione")]
		[Category("Appearance"), DefaultValue(typeof(Color), "Window")]
		public Color InformationBackColor { get; set; } = Color.FromKnownColor(KnownColor.Window);

		[Description("Colore del testo di avvertimento")]
		[Category("Appearance"), DefaultValue(typeof(Color), "Black")]
		public Color WarningForeColor { get; set; } = Color.Black;

		[Description("Colore del fondo di avvertimento")]
		[Category("Appearance"), DefaultValue(typeof(Color), "Gold")]
		public Color WarningBackColor { get; set; } = Color.Gold;

		[Description("Colore del testo di errore")]
		[Category("Appearance"), DefaultValue(typeof(Color), "White")]
		public Color ErrorForeColor { get; set; } = Color.White;

		[Description("Colore del fondo di errore")]
		[Category("Appearance"), DefaultValue(typeof(Color), "DarkRed")]
		public Color ErrorBackColor { get; set; } = Color.DarkRed;

		public event EventHandler<LogWritingEventArgs> Writing;

		#endregion

		#region WRITE

		public void Write(LoggingEventArgs args)
		{
			if (m_disposed) return;
			if (args == null) return;
			// Null content adds no rows.
			if (args.Content.IsNull) return;

			// scompone il messaggio nelle sue righe
			var fragments = args.Content.ToString().SplitAndFormat();

			foreach (var fragment in fragments)
			{
				var item = new ListViewItem(fragment);

				// A severity other than these three leaves the item with no icon and the default
				// colours.
				switch (args.Severity)
				{
					case SeverityLevel.Information:
						item.ImageKey = s_information;
						item.ForeColor = InformationForeColor;
						item.BackColor = InformationBackColor;
						break;

					case SeverityLevel.Warning:
						item.ImageKey = s_warning;
						item.ForeColor = WarningForeColor;
						item.BackColor = WarningBackColor;
						break;

					case SeverityLevel.Error:
						item.ImageKey = s_error;
						item.ForeColor = ErrorForeColor;
						item.BackColor = ErrorBackColor;
						break;
				}

				var wargs = new LogWritingEventArgs(args, item);

				// The item that gets added is wargs.Item, which a handler may have replaced, not
				// necessarily the local item.
				Writing.Try(this, wargs);

				if (wargs.Cancel == false)
				{
					// Add returns the added item, and EnsureVisible scrolls to its index so the
					// newest line stays in view.
					EnsureVisible(Items.Add(wargs.Item).Index);
				}
			}
		}

		public void Write(Any content = default, SeverityLevel severity = SeverityLevel.Information)
		{
			Write(new LoggingEventArgs(content, severity));
		}

		#endregion

		#region DEBUG

		private void OnDebugLogging(Object sender, LoggingEventArgs e)
		{
			Write(e);
		}

		[Description("Flag per la cattura dei messaggi di debug")]
		[Category("Behavior"), DefaultValue(false)]
		public Boolean CaptureDebug
		{
			get { return m_captureDebug; }
			set
			{
				if (m_disposed) return;
				// Returning early on an unchanged value means the handler is never subscribed
				// twice.
				if (value == m_captureDebug) return;

				m_captureDebug = value;

				if (m_captureDebug)
				{
					Fault.DebugLogging += OnDebugLogging;
				}
				else
				{
					Fault.DebugLogging -= OnDebugLogging;
				}
			}
		}

		#endregion

		#region COLUMN

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// With no index given, FitColumn stretches the only column to the new client width, to
			// at least 100 pixels.
			this.FitColumn();
		}

		#endregion

	}
}
