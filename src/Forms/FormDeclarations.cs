namespace ValroVex.Forms {
	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Web;
	using System.Data;
	using ValroVex.Interop;
	using Data = ValroVex.Data;
	using OS = ValroVex.OS;

	/// <summary>
	/// Callback that decides whether the given shell selection is accepted. Returning false keeps
	/// the form from accepting it.
	/// </summary>
	internal delegate bool ShellFormValidateHandler(ValroVex.OS.ShellControlData scd);

	internal delegate bool PathDirectoryDialogValidateHandler(OS.PathItem path);

	internal delegate void RowsetFormOpenHandler(System.Data.DataRow row);

	/// <summary>
	/// Returns the icon of a tree item kind in the small (16x16) or large (24x24) size; null keeps
	/// the control's default icon.
	/// </summary>
	internal delegate System.Drawing.Image ItemCustomIconHandler(ItemIconType type, bool large);

	/// <summary>
	/// Exposed to COM, so callers may hold these values as plain integers. Append new members at
	/// the end rather than reordering existing ones.
	/// </summary>
	[ComVisible(true)]
	internal enum LoginFormType {
		Login,
		ChangeUser,
		SetAuto,
		Support
	}

	/// <summary>
	/// Zero is TextBox, the default of AnyControl.ControlType.
	/// </summary>
	internal enum InputControlType { TextBox, ComboBox, TreeView }

	/// <summary>
	/// Zero is RadioButton, the default of AnyControl.BooleanInputType.
	/// </summary>
	internal enum BooleanInputType { RadioButton, CheckBox }

	internal enum JobFormCanceling {
		DoNotSuspend,
		Suspend
	}

	internal enum PathFileDialogType { Open, Save }

	internal enum PictureZoom { Fit, SidesFit, ActualSize, ActualDPI, In, Out, Custom }

	internal enum RowsetMarking { Disabled, Single, Multiple }

	internal enum RowsetColumnImage { MailDownloaded, MailImportance, MailIcon, MailAttachment, MailStatusFlag, Custom }

	/// <summary>
	/// The values are the Windows taskbar progress states: 0 clears the bar, and 1, 2, 4 and 8
	/// select indeterminate, normal, error and paused. They can be passed to the shell unchanged,
	/// so keep the numbers exact.
	/// </summary>
	internal enum TaskbarProgressState {
		None = 0,
		Indeterminate = 0x1,
		Normal = 0x2,
		Error = 0x4,
		Paused = 0x8,
	}

	/// <summary>
	/// Each member equals the matching MessageBoxIcon value, so a cast in either direction needs no
	/// lookup table.
	/// </summary>
	internal enum MsgType {
		Info = MessageBoxIcon.Information,
		Question = MessageBoxIcon.Question,
		Alert = MessageBoxIcon.Warning,
		Error = MessageBoxIcon.Error
	}

	/// <summary>
	/// Members equal MessageBoxButtons values and are cast directly when the box is shown.
	/// </summary>
	internal enum MsgButton {
		AbortRetryIgnore = MessageBoxButtons.AbortRetryIgnore,
		Ok = MessageBoxButtons.OK,
		OkCancel = MessageBoxButtons.OKCancel,
		RetryCancel = MessageBoxButtons.RetryCancel,
		YesNo = MessageBoxButtons.YesNo,
		YesNoCancel = MessageBoxButtons.YesNoCancel
	}

	/// <summary>
	/// Members equal MessageBoxDefaultButton values. Btn3 only makes sense with a three-button
	/// MsgButton choice.
	/// </summary>
	internal enum MsgDefault {
		Btn1 = MessageBoxDefaultButton.Button1,
		Btn2 = MessageBoxDefaultButton.Button2,
		Btn3 = MessageBoxDefaultButton.Button3
	}
}
