using System;
using System.Drawing;
using System.Windows.Forms;
using UnifyAutoUpdateLib;
using UnifyController;
using UnifyDTO;
using UnifyUtility;

namespace UnifyExtension
{
    /// <summary>
    /// The program's window and tray icon: sign-in, the QuickBooks connection test, and the poll
    /// of the queue service that runs after sign-in.
    /// </summary>
    public class MainForm : AbstractForm
    {
        private const int PollInterval = 30000;
        /// <summary>
        /// The one queue service that ExtensionFactory serves.
        /// </summary>
        private const int ExtensionID = 1;

        private readonly ExtensionController m_Controller = new ExtensionController();
        private readonly System.Timers.Timer m_PollTimer = new System.Timers.Timer(PollInterval) { AutoReset = false };
        private readonly TextBox m_UserName = new TextBox { Left = 110, Top = 15, Width = 250 };
        private readonly TextBox m_Password = new TextBox { Left = 110, Top = 45, Width = 250, UseSystemPasswordChar = true };
        private readonly Button m_SignIn = new Button { Text = "Sign in", Left = 110, Top = 80, Width = 120 };
        private readonly Button m_TestQuickBooks = new Button { Text = "Test QuickBooks", Left = 240, Top = 80, Width = 120 };
        private readonly Label m_Message = new Label { Left = 15, Top = 115, Width = 350, Height = 60 };
        private volatile bool m_Polling;

        public MainForm()
        {
            Text = "Unify Extension";
            ClientSize = new Size(380, 185);
            Controls.Add(new Label { Text = "User name", Left = 15, Top = 18, Width = 90 });
            Controls.Add(new Label { Text = "Password", Left = 15, Top = 48, Width = 90 });
            Controls.AddRange(new Control[] { m_UserName, m_Password, m_SignIn, m_TestQuickBooks, m_Message });
            m_SignIn.Click += (s, e) => SignIn(m_UserName.Text, m_Password.Text);
            m_TestQuickBooks.Click += (s, e) => TestQuickBooks();

            TrayIcon = new NotifyIcon { Icon = new Icon(SystemIcons.Application, 16, 16), Text = Text, Visible = true };
            TrayIcon.ContextMenuStrip = new ContextMenuStrip();
            TrayIcon.ContextMenuStrip.Items.Add("Show", null, (s, e) => { Show(); Activate(); });
            TrayIcon.ContextMenuStrip.Items.Add("Exit", null, (s, e) => Close());
            TrayIcon.DoubleClick += (s, e) => { Show(); Activate(); };

            m_Controller.deleShowBallonIcon = sender => OnBalloon(CommonUtility.Ballonmsg);
            m_PollTimer.Elapsed += (s, e) => Poll();
            Load += (s, e) => { if (!string.IsNullOrEmpty(CommonUtility.ClientID)) StartPolling(); };
            FormClosed += (s, e) => { m_Polling = false; m_PollTimer.Dispose(); TrayIcon.Dispose(); };
        }

        public NotifyIcon TrayIcon { get; private set; }

        public MessageDTO SignIn(string userName, string password)
        {
            MessageDTO result = m_Controller.CheckAuthentication(userName, password, ExtensionID, 0);
            ShowMessage(result);
            if (result != null && result.Status)
            {
                Program.SaveClientID(AppDomain.CurrentDomain.BaseDirectory);
                StartPolling();
            }
            return result;
        }

        /// <summary>
        /// The connection test; a success that carries no text of its own is shown as such.
        /// </summary>
        public MessageDTO TestQuickBooks()
        {
            MessageDTO result = m_Controller.CheckConnectionWithQuickBook();
            if (result != null && result.Status && string.IsNullOrEmpty(result.Message))
            {
                result.Message = "Successfully connected to QuickBooks.";
            }
            ShowMessage(result);
            return result;
        }

        private void StartPolling()
        {
            m_Polling = true;
            m_PollTimer.Interval = 1;
            m_PollTimer.Start();
        }

        /// <summary>
        /// One pull of the queue service; runs on a timer thread and schedules the next one.
        /// </summary>
        public MessageDTO Poll()
        {
            if (!m_Polling) return null;
            MessageDTO result = null;
            try
            {
                result = m_Controller.GetReqest(CommonUtility.ClientID, ExtensionID);
            }
            catch (Exception ex)
            {
                LogException(ex, true);
            }
            if (m_Polling)
            {
                m_PollTimer.Interval = PollInterval;
                m_PollTimer.Start();
            }
            return result;
        }

        private void ShowMessage(MessageDTO message)
        {
            m_Message.Text = message == null ? "" : message.Message;
        }

        /// <summary>
        /// Three balloon texts are commands; any other is shown in the tray.
        /// </summary>
        private void OnBalloon(string text)
        {
            Info("Balloon: {0}", text);
            switch (text)
            {
                case "DisconnectQuickBooks":
                    m_Polling = false;
                    m_PollTimer.Stop();
                    BeginInvoke((DeleagteHandleGetRequest)(() => m_Message.Text = "Disconnected from QuickBooks; sign in again to resume."));
                    break;
                case "UpgradeRequest":
                    BeginInvoke((DeleagteHandleGetRequest)(() => AutoUpdater.Start(ExtensionController.upgradeRequest, TrayIcon)));
                    break;
                case "DownloadInstaller":
                    System.Threading.ThreadPool.QueueUserWorkItem(state => AutoUpdater.DownloadInstaller(ExtensionController.upgradeRequest));
                    break;
                default:
                    if (CommonUtility.IsShowNotification && !string.IsNullOrEmpty(text))
                        BeginInvoke((DeleagteHandleGetRequest)(() => TrayIcon.ShowBalloonTip(5000, Text, text, ToolTipIcon.Info)));
                    break;
            }
        }
    }
}
