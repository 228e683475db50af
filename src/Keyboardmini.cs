/*
 * An on-screen keyboard control lays out digit and letter buttons in four staggered rows and adds
 * a Back key and a Clear key. Every button click edits the Text of InputControl, which must be set
 * before the first click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace orderprinter
{
    /// <summary>
    /// 屏幕小键盘:按键输入到InputControl
    /// </summary>
    public class Keyboardmini : UserControl
    {
        /// <summary>
        /// Each string is one row of keys and each character becomes one button, so the keys type
        /// uppercase letters.
        /// </summary>
        private static readonly string[] rows = { "1234567890", "QWERTYUIOP", "ASDFGHJKL", "ZXCVBNM" };

        public Keyboardmini()
        {
            for (int i = 0; i < rows.Length; i++)
            {
                for (int j = 0; j < rows[i].Length; j++) AddKey(rows[i][j].ToString(), i, j);
            }
            // Back sits at column 10 of the digit row (x=840) and Clear at column 7 of the last
            // row, just after M; the control size of 951x250 leaves room for both.
            AddKey("Back", 0, 10);
            AddKey("Clear", 3, 7);
            this.Size = new Size(951, 250);
        }

        public Control InputControl { get; set; }

        private void AddKey(string text, int row, int col)
        {
            Button bt = new Button();
            bt.Text = text;
            // Each row is shifted 20 px further right and columns are 84 px apart, so a key at row
            // 3, column 6 sits at x=60+504=564 and y=186.
            bt.Location = new Point(row * 20 + col * 84, row * 62);
            bt.Size = new Size(80, 58);
            bt.Click += new EventHandler(Key_Click);
            this.Controls.Add(bt);
        }

        /// <summary>
        /// Picks the action from the button's caption: Back on an empty text leaves it empty, Clear
        /// empties it, and any other key appends its caption.
        /// </summary>
        private void Key_Click(object sender, EventArgs e)
        {
            string key = ((Button)sender).Text;
            string s = InputControl.Text;
            if (key == "Back")
                InputControl.Text = s.Length > 0 ? s.Substring(0, s.Length - 1) : s;
            else if (key == "Clear")
                InputControl.Text = "";
            else
                InputControl.Text = s + key;
        }
    }
}
