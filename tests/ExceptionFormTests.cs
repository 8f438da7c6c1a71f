/*
 * Tests ExceptionManagement.Publish and the ExceptionForm error dialog. The tests check the short
 * message chosen for each kind of error, the numbered detail of the exception chain, tracing
 * through LogSwitch, resizing for the detail and memo panels, and mailing an error report.
 * Controls are found by name with Dialogs.Find, and modal boxes are answered through
 * Dialogs.Answer. Report mail is read back as files from the "mail" folder under the working
 * directory, and the constructor deletes that folder before each test so each test sees only its
 * own mail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using LanraLix.CommonLibrary;
using NGX.Framework.Client.Security;
using NGX.Transport.Fault;
using Xunit;

namespace LanraLix.Tests
{
    [Collection("UI")]
    public class ExceptionFormTests
    {
        private static readonly string MailFolder = Path.GetFullPath("mail");

        public ExceptionFormTests()
        {
            ShareData.ProductName = "LanraLix Tests";
            // The user's login becomes the sender of the report mail, as both its display name and
            // its address.
            ShareData.SecurityContext = new SecurityContext { SecurityToken = new SecurityToken { UserLogin = "alice@example.com" } };
            if (Directory.Exists(MailFolder))
                Directory.Delete(MailFolder, true);
        }

        private static Exception Nested()
        {
            // Builds a two-level chain: the dialog shows the outer message, and the inner
            // exception gives the detail its second entry.
            return new InvalidOperationException("Saving failed", new FormatException("Bad number"));
        }

        [Fact]
        public void PublishShowsTheMessageAndNumberedDetailOfTheWholeChain()
        {
            string label = null, detail = null;
            int height = 0;
            // The controls are read inside the inspect callback, while the modal form is still
            // open. 180 is the dialog's height with the detail closed.
            Dialogs.Answer(() => ExceptionManagement.Publish(Nested()), DialogResult.OK, form =>
            {
                label = Dialogs.Find<Label>(form, "mExceptionLabel").Text;
                detail = Dialogs.Find<TextBox>(form, "mDetailTextBox").Text;
                height = form.Height;
            });

            Assert.Equal("Saving failed", label);
            Assert.Equal(180, height);
            // The detail numbers each exception of the chain, outer exception first, and stops
            // after the two that exist.
            Assert.Contains("1) Exception Information", detail);
            Assert.Contains("Exception Type: System.InvalidOperationException", detail);
            Assert.Contains("2) Exception Information", detail);
            Assert.Contains("Exception Type: System.FormatException", detail);
            Assert.DoesNotContain("3) Exception Information", detail);
        }

        [Fact]
        public void KnownErrorsGetTheirShortMessage()
        {
            string timeout = "Task has been timed out. Please try again or check with system administrator.";
            string endpoint = "Connection is unavailable.Please exit application and try again later.";
            string delete = "Are you sure you want to delete the holding?";
            string columnReference = "The DELETE statement conflicted with the COLUMN REFERENCE constraint";
            // Transport faults get fixed texts, and a message containing both DELETE and COLUMN
            // REFERENCE gets the delete question instead.
            Assert.Equal(timeout, LabelFor(new NGX.Transport.TimeoutException("t")));
            Assert.Equal(endpoint, LabelFor(new EndpointUnavailableException("e")));
            Assert.Equal(endpoint, LabelFor(new DestinationUnreachableException("d")));
            Assert.Equal(delete, LabelFor(new Exception(columnReference)));
            // A match at the very start of the message is not counted.
            Assert.Equal("DELETE x COLUMN REFERENCE", LabelFor(new Exception("DELETE x COLUMN REFERENCE")));
        }

        private static string LabelFor(Exception e)
        {
            // The label is filled when the form is built, so the form need not be shown.
            using (ExceptionForm form = new ExceptionForm(e))
                return Dialogs.Find<Label>(form, "mExceptionLabel").Text;
        }

        [Fact]
        public void TheMessageIsTracedWhenTheSwitchAllowsInfo()
        {
            StringWriter writer = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                // At Warning the message is not traced; at Info it is written together with the
                // numbered detail. The finally block removes the listener and resets the level so
                // later tests trace nothing.
                LogSwitch.Level = TraceLevel.Warning;
                Assert.True(LogSwitch.TraceWarning && !LogSwitch.TraceInfo);
                new ExceptionForm(new Exception("quiet")).Dispose();
                LogSwitch.Level = TraceLevel.Info;
                new ExceptionForm(new Exception("traced")).Dispose();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                LogSwitch.Level = TraceLevel.Off;
            }
            Assert.DoesNotContain("quiet", writer.ToString());
            Assert.Contains("Exception: traced", writer.ToString());
            Assert.Contains("1) Exception Information", writer.ToString());
        }

        [Fact]
        public void DetailAndAdditionalInformationResizeTheDialog()
        {
            using (ExceptionForm form = new ExceptionForm(Nested()))
            {
                // The height is 180 with both panels closed and 500 with either one open. With
                // detail and memo both on, the memo panel docks at the top; with memo alone it
                // fills the dialog and the error panel hides.
                form.Show();
                CheckBox detail = Dialogs.Find<CheckBox>(form, "mDetailCheckBox");
                CheckBox memo = Dialogs.Find<CheckBox>(form, "mMemoCheckBox");
                Panel memoPanel = Dialogs.Find<Panel>(form, "mMemoPanel");
                Panel errorPanel = Dialogs.Find<Panel>(form, "mErrorPanel");
                Assert.Equal(180, form.Height);

                detail.Checked = true;
                Assert.Equal(500, form.Height);
                // The & marks D as the access key, and the arrows show whether the detail is open.
                Assert.Equal("&Detail <<", detail.Text);
                Assert.True(errorPanel.Visible);

                memo.Checked = true;
                Assert.Equal(DockStyle.Top, memoPanel.Dock);
                detail.Checked = false;
                Assert.Equal("&Detail >>", detail.Text);
                Assert.Equal(500, form.Height);
                Assert.Equal(DockStyle.Fill, memoPanel.Dock);
                Assert.True(memoPanel.Visible);
                Assert.False(errorPanel.Visible);

                memo.Checked = false;
                Assert.Equal(180, form.Height);
            }
        }

        [Fact]
        public void ReportErrorMailsTheReportToContactSupport()
        {
            using (ExceptionForm form = new ExceptionForm(Nested()))
            {
                form.Show();
                Dialogs.Find<TextBox>(form, "mMemoTextBox").Text = "It broke on save";
                // A successful report closes and disposes the dialog.
                Dialogs.Find<Button>(form, "mReportButton").PerformClick();
                Assert.True(form.IsDisposed);
            }
            // The pickup file's CRLF line ends are normalized so the expected text can use \n. The
            // body holds the message, a blank line, "Additional information", the memo, then the
            // numbered detail.
            string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(MailFolder))).Replace("\r\n", "\n");
            Assert.Contains("support@example.com", mail);
            Assert.Contains("From: \"alice@example.com\" <alice@example.com>", mail);
            Assert.Contains("Subject: Error Report", mail);
            Assert.Contains("Saving failed\n\nAdditional information\nIt broke on save", mail);
            Assert.Contains("2) Exception Information", mail);
        }

        [Fact]
        public void ReportErrorWithoutAddressOrWithAFailedSendTellsTheUserAndKeepsTheDialog()
        {
            // A file where the pickup folder should be makes the send fail.
            File.WriteAllText(MailFolder, "");
            try
            {
                // A failed send shows one box captioned with the product name, and the dialog
                // stays open.
                Assert.Equal(new[] { "LanraLix Tests", "open" }, ReportRefused());
            }
            finally
            {
                File.Delete(MailFolder);
            }

            // Without ContactSupport: the same, run with a config file that lacks it.
            string config = Path.GetFullPath("no-contact.config");
            // ConfigurationManager reads the configuration file of its own application domain. For
            // that reason a second domain is given a copy of the test config without the
            // ContactSupport entry.
            XDocument document = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            document.Descendants("add").Single(n => (string)n.Attribute("key") == "ContactSupport").Remove();
            document.Save(config);
            AppDomain domain = AppDomain.CreateDomain("NoContactSupport", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config
            });
            try
            {
                // The callback captures no variables, so it can run in the other domain. The
                // captions come back through the domain's data slots, and the absent mail folder
                // shows that nothing was sent.
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("result", new ExceptionFormTests().ReportRefused()));
                Assert.Equal(new[] { "LanraLix Tests", "open" }, domain.GetData("result"));
                Assert.False(Directory.Exists(MailFolder));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Clicks Report on a shown dialog and returns the captions of the boxes it raised,
        /// followed by whether the dialog is still open.
        /// </summary>
        private string[] ReportRefused()
        {
            using (ExceptionForm form = new ExceptionForm(Nested()))
            {
                form.Show();
                Button report = Dialogs.Find<Button>(form, "mReportButton");
                // The click runs inside Answer because the refusal is a modal box that would
                // otherwise block the test.
                List<string> result = Dialogs.Answer(() => report.PerformClick());
                result.Add(form.IsDisposed ? "closed" : "open");
                return result.ToArray();
            }
        }
    }
}
