using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    /// <summary>
    /// Messaggi all'utente: ogni messaggio di Fault arriva a <see cref="Box"/>.
    /// </summary>
    internal static class Msg
    {
        /// <summary>
        /// The balloon stays up for this long, then the tray icon is removed.
        /// </summary>
        private const int s_trayTimeout = 10000;

        /// <summary>
        /// Mostra un messaggio con il titolo dell'applicazione.
        /// </summary>
        /// <returns>Il pulsante premuto.</returns>
        public static DialogResult Box(string text, MsgType type, MsgButton buttons, MsgDefault defaultButton)
        {
            // The active form of the application, if any, owns the box, so it stays in front of it.
            // A null owner is the same as the overload without one.
            // The enums hold the MessageBox values, so they are cast directly.
            return MessageBox.Show(Form.ActiveForm, text ?? "", AppCore.Title, (MessageBoxButtons) buttons, (MessageBoxIcon) type, (MessageBoxDefaultButton) defaultButton);
        }

        public static DialogResult Question(string text, MsgButton buttons = MsgButton.YesNo, MsgDefault defaultButton = MsgDefault.Btn1)
        {
            return Box(text, MsgType.Question, buttons, defaultButton);
        }

        public static void Info(string text)
        {
            Box(text, MsgType.Info, MsgButton.Ok, MsgDefault.Btn1);
        }

        public static void Alert(string text)
        {
            Box(text, MsgType.Alert, MsgButton.Ok, MsgDefault.Btn1);
        }

        /// <summary>
        /// Mostra un avviso nell'area di notifica senza interrompere l'utente.
        /// </summary>
        public static void Tray(string text, ToolTipIcon icon = ToolTipIcon.Info)
        {
            var tray = new NotifyIcon();
            var timer = new Timer { Interval = s_trayTimeout };
            // The icon is removed once the balloon is closed or clicked, or when the timeout
            // passes, whichever comes first.
            var removed = false;
            EventHandler remove = (_sender, _e) =>
            {
                if (removed)
                    return;
                removed = true;
                timer.Stop();
                timer.Dispose();
                tray.Visible = false;
                tray.Dispose();
            };
            timer.Tick += remove;
            tray.BalloonTipClosed += remove;
            tray.BalloonTipClicked += remove;

            tray.Icon = TrayIcon(icon);
            tray.Text = AppCore.Title.Left(63);
            tray.Visible = true;
            tray.ShowBalloonTip(s_trayTimeout, AppCore.Title, text ?? "", icon);
            timer.Start();
        }

        private static Icon TrayIcon(ToolTipIcon icon)
        {
            switch (icon)
            {
                case ToolTipIcon.Warning:
                    return SystemIcons.Warning;
                case ToolTipIcon.Error:
                    return SystemIcons.Error;
                default:
                    return SystemIcons.Information;
            }
        }
    }
}
