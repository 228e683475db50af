/*
 * Shows a QR code for a table or for pickup and prints it on a custom-sized page. The code encodes
 * the list.php address for the configured user, with the table id appended when one is entered. A
 * white band across the middle of the code carries a Pickup or Table: label. The image is rebuilt
 * on load and on every text change, and btPrintQRCode prints the current image with a larger label
 * below it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace orderprinter
{
    public partial class frmQRcode : Form
    {
        /// <summary>
        /// lang is assigned before InitializeComponent; frmQRcode_Load compares it with "1" to
        /// choose the Chinese texts.
        /// </summary>
        public frmQRcode(string langid)
        {
            lang = langid;
            InitializeComponent();
        }

        private void btBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Builds the URL, gets the bitmap from CNN.GetQRCodeBmp, draws the label over its center
        /// and then shows the result in pict_QRCode.
        /// </summary>
        private void getQRcode()
        {
            string tableid = textBox1.Text.Trim();
            string strURL = CNN.website + "/" + CNN.subdir + "/list.php?name=" + CNN.UserName;
            // The table id is URL-escaped, and a blank id leaves the address without tid, which is
            // the pickup case.
            if (tableid.Length > 0) strURL = CNN.website + "/" + CNN.subdir + "/list.php?name=" + CNN.UserName + "&tid=" + Uri.EscapeDataString(tableid);
            Image imgQR = CNN.GetQRCodeBmp(strURL);
            string pt = "Pickup";
            if (textBox1.Text.Trim().Length > 0) pt = "Table:" + textBox1.Text.Trim();

            // 设置字体 
            Font font = new Font("Arial Black", 7.5f, FontStyle.Regular);
            // 根据字体在图片上定位 X Y  
            Graphics g = Graphics.FromImage(imgQR);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            // The band is half the image wide, centered, and one font line tall. For a 200 by 200
            // image and a font height of 14, it spans x 50 to 150 and y 93 to 107.
            Rectangle draw_rec = new Rectangle(imgQR.Width / 4, (imgQR.Height - font.Height) / 2
                                         , imgQR.Width / 2, font.Height);
            // 设置画笔颜色  
            Brush brush = Brushes.Black;
            // 创建 String对象， 在图片上填充文字  
            g.FillRectangle(Brushes.White, draw_rec);
            g.DrawString(pt, font, brush, draw_rec, sf);
            g.Dispose();
            font.Dispose();
            sf.Dispose();

            // The previous image is disposed before it is replaced, because a new one is made on
            // every keystroke.
            if (pict_QRCode.Image != null) pict_QRCode.Image.Dispose();
            pict_QRCode.Image = imgQR;
            pict_QRCode.BringToFront();
            pict_QRCode.Width = imgQR.Width;
            pict_QRCode.Height = imgQR.Height;
            pict_QRCode.Visible = true;
        }
        private void frmQRcode_Load(object sender, EventArgs e)
        {
            // textBox1 becomes the InputControl of the on-screen keyboard.
            keyboardmini1.InputControl = textBox1;
            textBox1.Focus();
            if (lang=="1")
            {
                this.Text = "二维码生成与打印";
                label1.Text = "台号 ID";
                label2.Text = "输入台号ID";
                label3.Text = "空白表示来取";
                btPrintQRCode.Text = "打印二维码";
                btBack.Text = "返回";
            }
            getQRcode();
        }

        private void btPrintQRCode_Click(object sender, EventArgs e)
        {
            // The paper is as wide as the image and as tall as the image with the label band and the
            // line below it. PaperSize takes hundredths of an inch, so each pixel counts as one
            // hundredth. StandardPrintController prints without the progress dialog.
            Font printFont = new Font("Tw Cen MT", 18, FontStyle.Bold);
            System.Drawing.Printing.PaperSize ps = new System.Drawing.Printing.PaperSize("First custom size", pict_QRCode.Image.Width, pict_QRCode.Image.Height + printFont.Height * 2 + 10);
            printFont.Dispose();
            System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();

            document.DefaultPageSettings.PaperSize = ps;
            document.PrintController = new System.Drawing.Printing.StandardPrintController();
            document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintDocument1_QRcode);
            document.Print();
            document.Dispose();
        }

        /// <summary>
        /// Draws the image at the top-left, then the label centered in a band one font line plus 10
        /// tall below it, then a ". " line under that band, matching the paper height set in
        /// btPrintQRCode_Click.
        /// </summary>
        private void PrintDocument1_QRcode(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            Image image = pict_QRCode.Image;
            g.DrawImage(image, 0, 0, image.Width, image.Height);

            string pt = "Pickup";
            if (textBox1.Text.Trim().Length > 0) pt = "Table:" + textBox1.Text.Trim();

            Font printFont = new Font("Tw Cen MT", 18 , FontStyle.Bold);
            System.Drawing.StringFormat format = new StringFormat(StringFormatFlags.LineLimit);
            format.Alignment = System.Drawing.StringAlignment.Center;
            RectangleF printArea = new RectangleF(0, image.Height, image.Width, printFont.Height+10);
            g.DrawString(pt, printFont, Brushes.Black, printArea, format);
            printArea = new RectangleF(0, image.Height + printFont.Height + 10, image.Width, image.Height + printFont.Height + printFont.Height);
            g.DrawString(". ", printFont, Brushes.Black, printArea);
            printFont.Dispose();
        }

        private readonly string lang = "0";

        /// <summary>
        /// Each change rebuilds the code, so the preview matches the text that will be printed.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            getQRcode();
        }
    }
   
}
