/*
 * Drives the modal dialogs that page signals open. A polling timer finds the dialog by its title
 * and clicks its buttons, and the test then checks what the dialog showed, what was printed and
 * what was sent back to the page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace orderprinter.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Acts on the modal dialog with that title once it is open; a dialog blocks the signal's handler until then.
        /// </summary>
        private static Timer Answer(string title, Action<Form> act)
        {
            // A WinForms timer still ticks inside a modal dialog's own message loop, so this timer
            // can act while Signal is waiting for the dialog to close.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                // Each tick looks for the open form with that exact title and does nothing until
                // that form exists.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (form == null) return;
                // The timer is stopped before acting, so the action runs once; a timer that is
                // still Enabled afterwards means the dialog never opened.
                timer.Stop();
                act(form);
            };
            timer.Start();
            return timer;
        }

        private static Control Find(Control parent, string text)
        {
            // Searches depth-first and returns the first control whose Text or Name matches, or
            // null if none does.
            return parent.Text == text || parent.Name == text ? parent : parent.Controls.Cast<Control>().Select(c => Find(c, text)).FirstOrDefault(c => c != null);
        }

        private static void Press(Control parent, params string[] texts)
        {
            // Presses each button in order; a missing control or one that is not a Button throws.
            foreach (string text in texts) ((Button)Find(parent, text)).PerformClick();
        }

        [Fact]
        public void TableQrCodeFollowsTheBoxAndPrintsWithItsLabel()
        {
            using (Shell shell = new Shell("UserName=bob"))
            {
                List<string> seen = new List<string>();
                // Registered before the signal, because Signal does not return until the dialog is
                // closed.
                Answer("二维码生成与打印", f =>
                {
                    Control box = Find(f, "textBox1");
                    Func<string> code = () => box.Text + " " + new ZXing.BarcodeReader().Decode((Bitmap)((PictureBox)Find(f, "pict_QRCode")).Image).Text;
                    seen.Add(Find(f, "label1").Text + " " + code());
                    // Clear empties the box, and the code drops its table part; after B, 7 and
                    // Back the box holds "B" and the code ends in &tid=B.
                    Press(f, "Clear");
                    seen.Add(code());
                    Press(f, "B", "7", "Back");
                    seen.Add(code());
                    Press(f, "打印二维码", "返回");
                });
                // The 1 in the signal selects the dialog under the title given above.
                shell.Signal("q`1");
                string list = shell.Site + "/order/list.php?name=bob";
                Assert.Equal(new[] { "台号 ID A1 " + list + "&tid=A1", " " + list, "B " + list + "&tid=B" }, seen);
                // The printed page holds the code with its label band.
                Shell.Run("pdftoppm", "-png -r 150 -singlefile " + shell.PrintedFiles().Single() + " qr");
                // Renders the single printed PDF at 150 dpi and checks that the printed code still
                // holds the last table value.
                Assert.Equal(list + "&tid=B", new ZXing.BarcodeReader().Decode(new Bitmap("qr.png")).Text);
                // With q`0 the dialog opens under the title QRcode and has a Go Back button; the
                // timer having stopped proves that it opened.
                Timer english = Answer("QRcode", f => Press(f, "Go Back"));
                shell.Signal("q`0");
                Assert.False(english.Enabled);
            }
        }

        [Fact]
        public void PrinterChoiceAnswersThePageWithTheChosenName()
        {
            using (Shell shell = new Shell("UserName=bob"))
            {
                // OK answers the page with set_printer using the printer id from the signal and
                // the chosen printer name.
                Answer("Print", f => Press(f, "OK"));
                shell.Signal("c`7|x");
                Answer("Print", f => Press(f, "Cancel"));
                // Cancel sends nothing, so the last output line is still the answer from the first
                // dialog.
                shell.Signal("c`8|x");
                Timer opened = Answer("Print", f => Press(f, "Cancel"));
                // Without a "|" part the signal opens no dialog, so this timer is still running
                // afterwards.
                shell.Signal("c`9");
                Assert.True(opened.Enabled);
                opened.Stop();
                Assert.EndsWith("javascript: void(set_printer(7,'PDF'))\n", shell.Output.ToString());
            }
        }
    }
}
