/*
 * Shows an exception to the user in a fixed dialog and lets them report it by mail. The
 * constructor picks a friendly message, builds a full text dump of the exception and its inner
 * exceptions with GetDetail, and writes both to the trace log. SetHeight resizes the window and
 * shows or hides the memo and detail panels whenever either check box changes. The report button
 * sends the message, any memo text and the dump through the XMail service to the address in the
 * ContactSupport app setting, with the login from ShareData.SecurityContext as sender.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Diagnostics;
using System.Text;
using System.Configuration;
using NGX.Common;
using NGX.Transport;
using NGX.Transport.Fault;
using System.Reflection;

namespace LanraLix.CommonLibrary
{
	/// <summary>
	/// 程序级错误显示窗口.
	/// </summary>
	public class ExceptionForm : System.Windows.Forms.Form
	{		
		private Label mCaptionLabel;
		private Button mOKButton;
        private PictureBox pictureBox1;
        private Label mExceptionLabel;
        private CheckBox mDetailCheckBox;
        private Panel mMainPanel;
        private Button mReportButton;
		private Panel mMemoPanel;
		private Panel mErrorPanel;
		private TextBox mDetailTextBox;
		private CheckBox mMemoCheckBox;
		private TextBox mMemoTextBox;
		private Label mMemoLabel;
		/// <summary>
		/// 实现窗口上的控件管理.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Window heights used by SetHeight: collapsed when neither panel is shown, expanded when
		/// the memo panel or the detail panel is shown.
		/// </summary>
		private int mOriginalHeight = 180;
		private int mExpandHeight = 500;

		/// <summary>
		/// 初始化窗口控件,包括界面上的各个控件
		/// </summary>
		protected ExceptionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public ExceptionForm(Exception e)
            : this()
        {
            string s = e.Message;
            // The timeout text is chosen first, but an endpoint-unavailable or unreachable
            // exception overrides it. Otherwise the DELETE test runs on s, which may already hold
            // the timeout text.
            if (e is NGX.Transport.TimeoutException)
                s = Strings.M_Timeout;
            if (e is EndpointUnavailableException || e is DestinationUnreachableException)
                s = Strings.M_EndpointUnavailable;
            else if ((s.IndexOf("DELETE") > 0) && (s.IndexOf("COLUMN REFERENCE") > 0))
                s = Strings.M_Delete;

            mExceptionLabel.Text = s;

            mDetailTextBox.Text = GetDetail(e);

            // The chosen message and the full dump are traced at Info level under the Exception
            // scope. Trace.Flush then flushes the listeners, so the entries are written before the
            // dialog is shown.
            using (Log.ScopedTrace trace = new Log.ScopedTrace(LogSwitch.TraceSwitch, "Exception"))
            {
                trace.WriteLine(TraceLevel.Info, s);
                trace.WriteLine(TraceLevel.Info, "Details:" + Environment.NewLine + this.mDetailTextBox.Text);
            }
            Trace.Flush();
        }

        /// <summary>
        /// Builds one numbered block per exception, following InnerException until it is null; for
        /// example, an exception with one inner exception gives blocks 1) and 2). Each block lists
        /// the type name, then every public property read by reflection except InnerException and
        /// StackTrace, with NULL for null values, then the stack trace when there is one.
        /// </summary>
        private string GetDetail(Exception exception)
        {
            StringBuilder s = new StringBuilder();
            Exception e = exception;
            int i = 1;
            // If any property getter or formatting step throws, the empty catch below ends the
            // walk and the text built so far is still returned.
            try
            {
                do
                {
                    s.AppendFormat("{1}) Exception Information{0}{2}", Environment.NewLine, i.ToString(),
                            "*******************************************************");

                    s.AppendFormat("{0}Exception Type: {1}", Environment.NewLine, e.GetType().FullName);

                    PropertyInfo[] pis = e.GetType().GetProperties();

                    foreach (PropertyInfo pi in pis)
                    {
                        if (pi.Name != "InnerException" && pi.Name != "StackTrace")
                        {
                            if (pi.GetValue(e, null) == null)
                            {
                                s.AppendFormat("{0}{1}: NULL", Environment.NewLine, pi.Name);
                            }
                            else
                            {
                                s.AppendFormat("{0}{1}: {2}", Environment.NewLine, pi.Name, pi.GetValue(e, null));
                            }
                        }
                    }

                    if (e.StackTrace != null)
                    {
                        s.AppendFormat("{0}{0}StackTrace Information{0}{1}", Environment.NewLine,
                            "*******************************************************");

                        s.AppendFormat("{0}{1}", Environment.NewLine, e.StackTrace);
                    }

                    s.AppendFormat("{0}{0}", Environment.NewLine);

                    e = e.InnerException;
                    i++;
                }
                while (e != null);
            }
            catch (Exception)
            {
            }
            return s.ToString();
        }

		/// <summary>
		/// 界面的释放方法.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionForm));
            this.mCaptionLabel = new System.Windows.Forms.Label();
            this.mOKButton = new System.Windows.Forms.Button();
            this.mDetailCheckBox = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.mExceptionLabel = new System.Windows.Forms.Label();
            this.mMainPanel = new System.Windows.Forms.Panel();
            this.mMemoCheckBox = new System.Windows.Forms.CheckBox();
            this.mReportButton = new System.Windows.Forms.Button();
            this.mMemoPanel = new System.Windows.Forms.Panel();
            this.mMemoTextBox = new System.Windows.Forms.TextBox();
            this.mMemoLabel = new System.Windows.Forms.Label();
            this.mErrorPanel = new System.Windows.Forms.Panel();
            this.mDetailTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.mMainPanel.SuspendLayout();
            this.mMemoPanel.SuspendLayout();
            this.mErrorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mCaptionLabel
            // 
            this.mCaptionLabel.AutoSize = true;
            this.mCaptionLabel.Location = new System.Drawing.Point(16, 16);
            this.mCaptionLabel.Name = "mCaptionLabel";
            this.mCaptionLabel.Size = new System.Drawing.Size(327, 13);
            this.mCaptionLabel.TabIndex = 0;
            this.mCaptionLabel.Text = "An error has occured, please take a look at the following message:";
            // 
            // mOKButton
            // 
            this.mOKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mOKButton.Location = new System.Drawing.Point(280, 111);
            this.mOKButton.Name = "mOKButton";
            this.mOKButton.Size = new System.Drawing.Size(80, 24);
            this.mOKButton.TabIndex = 1;
            this.mOKButton.Text = "&OK";
            this.mOKButton.Click += new System.EventHandler(this.mOKButton_Click);
            // 
            // mDetailCheckBox
            // 
            this.mDetailCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.mDetailCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mDetailCheckBox.Location = new System.Drawing.Point(372, 111);
            this.mDetailCheckBox.Name = "mDetailCheckBox";
            this.mDetailCheckBox.Size = new System.Drawing.Size(80, 24);
            this.mDetailCheckBox.TabIndex = 2;
            this.mDetailCheckBox.Text = "&Detail >>";
            this.mDetailCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.mDetailCheckBox.CheckedChanged += new System.EventHandler(this.mDetailCheckBox_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(20, 40);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(36, 36);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // mExceptionLabel
            // 
            this.mExceptionLabel.ForeColor = System.Drawing.Color.MediumBlue;
            this.mExceptionLabel.Location = new System.Drawing.Point(80, 40);
            this.mExceptionLabel.Name = "mExceptionLabel";
            this.mExceptionLabel.Size = new System.Drawing.Size(368, 60);
            this.mExceptionLabel.TabIndex = 4;
            this.mExceptionLabel.Text = "#";
            // 
            // mMainPanel
            // 
            this.mMainPanel.Controls.Add(this.mMemoCheckBox);
            this.mMainPanel.Controls.Add(this.mReportButton);
            this.mMainPanel.Controls.Add(this.mOKButton);
            this.mMainPanel.Controls.Add(this.mDetailCheckBox);
            this.mMainPanel.Controls.Add(this.pictureBox1);
            this.mMainPanel.Controls.Add(this.mExceptionLabel);
            this.mMainPanel.Controls.Add(this.mCaptionLabel);
            this.mMainPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mMainPanel.Location = new System.Drawing.Point(0, 0);
            this.mMainPanel.Name = "mMainPanel";
            this.mMainPanel.Size = new System.Drawing.Size(458, 144);
            this.mMainPanel.TabIndex = 6;
            // 
            // mMemoCheckBox
            // 
            this.mMemoCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mMemoCheckBox.Location = new System.Drawing.Point(100, 111);
            this.mMemoCheckBox.Name = "mMemoCheckBox";
            this.mMemoCheckBox.Size = new System.Drawing.Size(128, 24);
            this.mMemoCheckBox.TabIndex = 6;
            this.mMemoCheckBox.Text = "Additional information";
            this.mMemoCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.mMemoCheckBox.CheckedChanged += new System.EventHandler(this.mMemoCheckBox_CheckedChanged);
            // 
            // mReportButton
            // 
            this.mReportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.mReportButton.Location = new System.Drawing.Point(12, 111);
            this.mReportButton.Name = "mReportButton";
            this.mReportButton.Size = new System.Drawing.Size(80, 24);
            this.mReportButton.TabIndex = 5;
            this.mReportButton.Text = "&Report Error";
            this.mReportButton.Click += new System.EventHandler(this.mReportButton_Click);
            // 
            // mMemoPanel
            // 
            this.mMemoPanel.Controls.Add(this.mMemoTextBox);
            this.mMemoPanel.Controls.Add(this.mMemoLabel);
            this.mMemoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mMemoPanel.Location = new System.Drawing.Point(0, 144);
            this.mMemoPanel.Name = "mMemoPanel";
            this.mMemoPanel.Size = new System.Drawing.Size(458, 108);
            this.mMemoPanel.TabIndex = 7;
            // 
            // mMemoTextBox
            // 
            this.mMemoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.mMemoTextBox.Location = new System.Drawing.Point(12, 24);
            this.mMemoTextBox.Multiline = true;
            this.mMemoTextBox.Name = "mMemoTextBox";
            this.mMemoTextBox.Size = new System.Drawing.Size(436, 76);
            this.mMemoTextBox.TabIndex = 1;
            // 
            // mMemoLabel
            // 
            this.mMemoLabel.Location = new System.Drawing.Point(12, 8);
            this.mMemoLabel.Name = "mMemoLabel";
            this.mMemoLabel.Size = new System.Drawing.Size(212, 16);
            this.mMemoLabel.TabIndex = 0;
            this.mMemoLabel.Text = "Please enter your additional information:";
            // 
            // mErrorPanel
            // 
            this.mErrorPanel.Controls.Add(this.mDetailTextBox);
            this.mErrorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mErrorPanel.Location = new System.Drawing.Point(0, 252);
            this.mErrorPanel.Name = "mErrorPanel";
            this.mErrorPanel.Size = new System.Drawing.Size(458, 224);
            this.mErrorPanel.TabIndex = 8;
            // 
            // mDetailTextBox
            // 
            this.mDetailTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.mDetailTextBox.BackColor = System.Drawing.Color.AliceBlue;
            this.mDetailTextBox.Location = new System.Drawing.Point(12, 8);
            this.mDetailTextBox.Multiline = true;
            this.mDetailTextBox.Name = "mDetailTextBox";
            this.mDetailTextBox.ReadOnly = true;
            this.mDetailTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.mDetailTextBox.Size = new System.Drawing.Size(436, 204);
            this.mDetailTextBox.TabIndex = 6;
            this.mDetailTextBox.WordWrap = false;
            // 
            // ExceptionForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(458, 476);
            this.Controls.Add(this.mErrorPanel);
            this.Controls.Add(this.mMemoPanel);
            this.Controls.Add(this.mMainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExceptionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Error Information";
            this.Load += new System.EventHandler(this.ExceptionForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.mMainPanel.ResumeLayout(false);
            this.mMainPanel.PerformLayout();
            this.mMemoPanel.ResumeLayout(false);
            this.mMemoPanel.PerformLayout();
            this.mErrorPanel.ResumeLayout(false);
            this.mErrorPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		private void mOKButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void mDetailCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (mDetailCheckBox.Checked)
			{
				// Only the arrows in the caption are swapped, so the button reads &Detail << while
				// details are open and &Detail >> while they are closed.
				mDetailCheckBox.Text = mDetailCheckBox.Text.Replace(">>","<<");
			}
			else
			{
				mDetailCheckBox.Text = mDetailCheckBox.Text.Replace("<<",">>");
			}
			SetHeight();
		}

		private void ExceptionForm_Load(object sender, EventArgs e)
		{
			// Neither check box starts checked, so on load the form opens at the collapsed height
			// with both panels hidden.
			SetHeight();
		}

		/// <summary>
		/// 根据复选框的状态设置窗口高度和各面板的显示.
		/// </summary>
		private void SetHeight()
		{
			if (mMemoCheckBox.Checked || mDetailCheckBox.Checked)
			{
                this.Height = mExpandHeight;
			}
			else
			{
                this.Height = mOriginalHeight;
			}
			// When only the memo is shown, it fills the space below the main panel. When both
			// panels are shown, the memo stays docked at the top and the error panel, docked to
			// fill, takes the rest.
			if (mMemoCheckBox.Checked && !mDetailCheckBox.Checked)
			{
				mMemoPanel.Dock = DockStyle.Fill;
			}	
			else
			{
				mMemoPanel.Dock = DockStyle.Top;
			}
			mMemoPanel.Visible = mMemoCheckBox.Checked;
			mErrorPanel.Visible = mDetailCheckBox.Checked;
		}

		private void mMemoCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			SetHeight();
		}

        /// <summary>
        /// 报告异常消息，发送到技术支持邮箱，
        /// 通过这种方式让开发人员尽快解决此异常.
        /// </summary>
		private void mReportButton_Click(object sender, EventArgs e)
		{
            // With no ContactSupport setting, the user gets a message and the form stays open.
            string strContactSupport = ConfigurationManager.AppSettings["ContactSupport"];
            if (string.IsNullOrEmpty(strContactSupport))
            {
                CommonFunction.ShowMessage(Strings.M_ContactSupport_Address);
                return;
            }
            XMail.IRecipientsCollection[] recipients = new XMail.IRecipientsCollection[1];
            recipients[0] = new XMail.IRecipientsCollection();
            recipients[0].tEmailAddress = strContactSupport;
            recipients[0].tFriendlyName = strContactSupport;

            XMail.XMail30PortType proxySendMail = XMail.XMailPortTypeFactory.CreateProxy(ShareData.SecurityContext, this);
            try
            {
                XMail.IMessage iMessage = new XMail.IMessage();
                iMessage.collRecipients = recipients;
                iMessage.tSenderFriendlyName = ShareData.SecurityContext.SecurityToken.UserLogin;
                iMessage.tSenderEmailAddress = ShareData.SecurityContext.SecurityToken.UserLogin;
                iMessage.tSubject = "Error Report";
                iMessage.tBody = "The following exception is encountered:" + Environment.NewLine + mExceptionLabel.Text;
                // The memo section is added only if the memo text is not blank after trimming; the
                // detail dump always ends the body.
                if (mMemoTextBox.Text.Trim() != "")
                {
                    iMessage.tBody += Environment.NewLine + Environment.NewLine;
                    iMessage.tBody += "Additional information" + Environment.NewLine;
                    iMessage.tBody += this.mMemoTextBox.Text;
                }
                iMessage.tBody += Environment.NewLine + Environment.NewLine;
                iMessage.tBody += "The detailed information of the exception:" + Environment.NewLine;
                iMessage.tBody += mDetailTextBox.Text;

                XMail.ISendMessage sendMessage = new XMail.ISendMessage();
                sendMessage.objMessage = iMessage;
                // The call waits for delivery, so reply.bSuccess reports the result. A failed
                // reply or any exception from the proxy shows the same message and leaves the form
                // open; only a successful send closes it.
                sendMessage.bWaitForDeliverance = true;

                XMail.ISendMessageReply reply = proxySendMail.SendMessage(sendMessage);
                if (!reply.bSuccess)
                {
                    CommonFunction.ShowMessage(Strings.M_ContactSupport_Send);
                    return;
                }
            }
            catch (Exception)
            {
                CommonFunction.ShowMessage(Strings.M_ContactSupport_Send);
                return;
            }
            Close();
		}
	}
}
