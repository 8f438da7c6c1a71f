using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LanraLix.Tests
{
    /// <summary>
    /// Tests that open forms or message boxes run one at a time, under Xvfb.
    /// </summary>
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UICollection
    {
    }

    internal static class Dialogs
    {
        /// <summary>
        /// Runs show; each modal form that it opens is answered with result (message boxes) or
        /// closed, and the captions of those forms are returned in order.
        /// </summary>
        public static List<string> Answer(Action show, DialogResult result = DialogResult.OK, Action<Form> inspect = null)
        {
            List<string> captions = new List<string>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        captions.Add(form.Text);
                        if (inspect != null && !(form.GetType().DeclaringType == typeof(MessageBox)))
                            inspect(form);
                        form.DialogResult = result;
                    }
                };
                timer.Start();
                show();
            }
            return captions;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
