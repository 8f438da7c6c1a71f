/*
 * Sets the shared product name and the signed-in user, then turns a failed int.Parse into the
 * inner exception of an InvalidOperationException and passes that chain to
 * ExceptionManagement.Publish.
 */
using System;
using LanraLix.CommonLibrary;
using NGX.Framework.Client.Security;

namespace Example
{
    /// <summary>
    /// Opens the library's error dialog for an exception with an inner exception.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Windows Forms dialogs expect a single-threaded apartment on the thread that shows them.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            ShareData.ProductName = "LanraLix Example";
            ShareData.SecurityContext = new SecurityContext
            {
                SecurityToken = new SecurityToken { UserLogin = "alice@example.com" }
            };
            try
            {
                try
                {
                    int.Parse("not a number");
                }
                catch (FormatException e)
                {
                    throw new InvalidOperationException("The order could not be saved.", e);
                }
            }
            catch (InvalidOperationException e)
            {
                ExceptionManagement.Publish(e);
            }
        }
    }
}
