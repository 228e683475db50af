/*
 * Starts the shell under different settings and checks where it lands: which page opens, the
 * window's size and control box, and the javascript calls it writes to the page. Later tests send
 * signals for login, exit, resizing, printer tables and the order-taking view.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace orderprinter.Tests
{
    public class StartTests
    {
        [Fact]
        public void NoStoredUserOpensTheLoginPage()
        {
            // No UserName is stored, so the login page opens.
            using (Shell shell = new Shell())
            {
                Assert.Equal("Login", shell.Browser.DocumentTitle);
                Assert.True(shell.Pages.Visible);
                Assert.False(shell.Label.Visible);
                Assert.True(shell.Starter.ControlBox);
                // The size is applied after the page loads, so the test waits for it before
                // asserting.
                shell.WaitFor(() => shell.Starter.Size == new Size(420, 330));
                Assert.Equal(new Size(420, 330), shell.Starter.Size);
                // With default settings, the page is told to show the payment method, to set the
                // card's last four digits and to switch to English.
                Assert.Equal("javascript: void(show_payment_method())\njavascript: void(set_cc_last4())\njavascript: void(set_english())\n", shell.Output.ToString());
            }
        }

        [Fact]
        public void StoredUserWithQuickLogonOpensTheManagePageAtTheConfiguredSize()
        {
            // Setting HidePaymentMethod, HideCreditCardLastFour and Language to 1 removes the
            // three calls that the default start sends.
            using (Shell shell = new Shell("UserName=bob", "LoginName=boss", "QuickLogon=1", "AutoCloseOpen=1", "ViewInClient=1", "HidePaymentMethod=1",
                "HideCreditCardLastFour=1", "CloseLunch=14:00", "Language=1", "WinFormWidth=800", "WinFormHeight=600"))
            {
                Assert.Equal("Manage", shell.Browser.DocumentTitle);
                shell.WaitFor(() => shell.Starter.Bounds == new Rectangle(0, 0, 800, 600));
                Assert.Equal(new Rectangle(0, 0, 800, 600), shell.Starter.Bounds);
                // The LoginName, not the UserName, is the one passed to set_username, and login_ok
                // comes last.
                Assert.Equal("javascript: void(set_auto_open())\njavascript: void(set_view_client())\njavascript: void(set_username('boss@user.com'))\n"
                    + "javascript: void(set_lunch_off('14:00'))\njavascript: void(login_ok())\n", shell.Output.ToString());
            }
        }

        [Fact]
        public void UnreachableSiteShowsItsErrorAndAClickOnTheLabelExits()
        {
            // Port 9 on the loopback address refuses the connection, so the label shows the error
            // in place of the pages.
            using (Shell shell = new Shell("website=http://127.0.0.1:9"))
            {
                Assert.True(shell.Label.Visible);
                Assert.Contains("Connection refused", shell.Label.Text);
                Assert.False(shell.Pages.Visible);
                // OnClick is protected, so it is called through reflection to simulate a click on
                // the label.
                typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(shell.Label, new object[] { System.EventArgs.Empty });
                Assert.True(shell.WaitFor(() => !shell.Starter.Visible));
            }
        }

        [Fact]
        public void LoginStoresTheUserOnceAndLaterSignalsAreHandledOnce()
        {
            using (Shell shell = new Shell())
            {
                // The o` signal on the login page stores the user and switches to the manage page
                // without a control box.
                shell.Signal("o`bob", page: "index.php");
                Assert.True(shell.WaitFor(() => shell.Browser.DocumentTitle == "Manage"));
                Assert.Equal("bob", CNN.UserName);
                Assert.False(shell.Starter.ControlBox);
                Assert.Contains("javascript: void(set_username('bob@user.com'))", shell.Output.ToString());
                // A second login signal does not replace the user who is already stored.
                shell.Signal("o`carl");
                Assert.Equal("bob", CNN.UserName);
                // One item at 5.00 against a Sub-Total of 9.00 fails the check, so the invoice is
                // requested.
                shell.Signal("r`", Shell.Order(9, "Pick up", "Cash", "", "", Shell.Product("A1", "Rice", "Fan", 5, 1, "")));
                // Exactly one request shows that the signal was handled once, even though the page
                // is read again every second.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(shell.Output.ToString(), "get_order_invoice"));
            }
        }

        [Fact]
        public void ExitSendsStatusWhenAutoCloseOpen()
        {
            using (Shell shell = new Shell("UserName=bob", "AutoCloseOpen=1"))
            {
                // With AutoCloseOpen set, exit sends status(0) as its last call before the window
                // closes.
                shell.Signal("e`");
                Assert.EndsWith("javascript: void(status(0))\n", shell.Output.ToString());
                Assert.True(shell.WaitFor(() => !shell.Starter.Visible));
            }
        }

        [Fact]
        public void SizeAndMinimize()
        {
            using (Shell shell = new Shell("UserName=bob", "WinFormWidth=640", "WinFormHeight=480"))
            {
                // i` sets the window to the configured size at the top-left corner, and z`
                // minimizes it.
                shell.Signal("i`");
                shell.WaitFor(() => shell.Starter.Bounds == new Rectangle(0, 0, 640, 480));
                Assert.Equal(new Rectangle(0, 0, 640, 480), shell.Starter.Bounds);
                shell.Signal("z`");
                Assert.True(shell.WaitFor(() => shell.Starter.WindowState == FormWindowState.Minimized));
            }
        }

        [Fact]
        public void PrinterTableReplacesThePrinters()
        {
            using (Shell shell = new Shell("UserName=bob"))
            {
                // A g` signal replaces the whole printer table instead of adding to it, leaving
                // only its one row.
                shell.Signal("g`" + Shell.Printers("4,Kitchen,1"));
                // The first three columns are the id, the printer name and the printer's
                // description.
                Assert.Equal("4 PDF Kitchen", string.Join(" ", CNN.printers.Rows[0].ItemArray.Take(3)));
                Assert.Equal(1, CNN.printers.Rows.Count);
            }
        }

        [Fact]
        public void OrderTakingOpensHomeAndReturns()
        {
            using (Shell shell = new Shell("UserName=bob"))
            {
                Control orders = shell.Starter.Controls["palOrder"];
                // m`0 opens nothing, while m`1 opens the order page in its own browser and hides
                // the manage pages.
                shell.Signal("m`0");
                Assert.Empty(orders.Controls);
                shell.Signal("m`1");
                Assert.True(shell.WaitFor(() => orders.Visible));
                Gecko.GeckoWebBrowser order = (Gecko.GeckoWebBrowser)orders.Controls[0];
                Assert.Equal("Order", order.DocumentTitle);
                Assert.False(shell.Pages.Visible);
                // Opening the order page clears the title and passes the row and column counts and
                // the window size to the page.
                Assert.EndsWith("javascript: void(clear_title())\njavascript: void(setRowCol(4,6,4,6,1024,768))\n", shell.Output.ToString());
                // An m` signal from the order browser's home page closes that browser, disposes it
                // and brings the manage pages back.
                shell.Signal("m`", page: "home.php", browser: order);
                Assert.False(orders.Visible);
                Assert.True(shell.Pages.Visible);
                Assert.True(order.IsDisposed);
            }
        }
    }
}
