namespace orderprinter
{
    partial class frmQRcode
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btPrintQRCode = new System.Windows.Forms.Button();
            this.btBack = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pict_QRCode = new System.Windows.Forms.PictureBox();
            this.keyboardmini1 = new orderprinter.Keyboardmini();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pict_QRCode)).BeginInit();
            this.SuspendLayout();
            // 
            // btPrintQRCode
            // 
            this.btPrintQRCode.Location = new System.Drawing.Point(567, 71);
            this.btPrintQRCode.Name = "btPrintQRCode";
            this.btPrintQRCode.Size = new System.Drawing.Size(94, 46);
            this.btPrintQRCode.TabIndex = 160;
            this.btPrintQRCode.Text = "Print QR Code";
            this.btPrintQRCode.UseVisualStyleBackColor = true;
            this.btPrintQRCode.Click += new System.EventHandler(this.btPrintQRCode_Click);
            // 
            // btBack
            // 
            this.btBack.Location = new System.Drawing.Point(805, 67);
            this.btBack.Name = "btBack";
            this.btBack.Size = new System.Drawing.Size(94, 46);
            this.btBack.TabIndex = 161;
            this.btBack.Text = "Go Back";
            this.btBack.UseVisualStyleBackColor = true;
            this.btBack.Click += new System.EventHandler(this.btBack_Click);
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("宋体", 24F);
            this.textBox1.Location = new System.Drawing.Point(226, 67);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 44);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "A1";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 16F);
            this.label1.Location = new System.Drawing.Point(228, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 22);
            this.label1.TabIndex = 163;
            this.label1.Text = "Table ID";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(79, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 12);
            this.label2.TabIndex = 164;
            this.label2.Text = "Enter Table ID";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Location = new System.Drawing.Point(79, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(117, 12);
            this.label3.TabIndex = 165;
            this.label3.Text = "Empty for Pickup";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pict_QRCode);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.btPrintQRCode);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(733, 168);
            this.panel1.TabIndex = 166;
            // 
            // pict_QRCode
            // 
            this.pict_QRCode.Location = new System.Drawing.Point(399, 17);
            this.pict_QRCode.Name = "pict_QRCode";
            this.pict_QRCode.Size = new System.Drawing.Size(100, 87);
            this.pict_QRCode.TabIndex = 153;
            this.pict_QRCode.TabStop = false;
            this.pict_QRCode.Visible = false;
            // 
            // keyboardmini1
            // 
            this.keyboardmini1.Location = new System.Drawing.Point(12, 186);
            this.keyboardmini1.Name = "keyboardmini1";
            this.keyboardmini1.Size = new System.Drawing.Size(951, 250);
            this.keyboardmini1.TabIndex = 167;
            // 
            // frmQRcode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(971, 439);
            this.Controls.Add(this.keyboardmini1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btBack);
            this.Name = "frmQRcode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QRcode";
            this.Load += new System.EventHandler(this.frmQRcode_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pict_QRCode)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        
        private System.Windows.Forms.PictureBox pict_QRCode;
        private System.Windows.Forms.Button btPrintQRCode;
        private System.Windows.Forms.Button btBack;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel1;
        private Keyboardmini keyboardmini1;
 
    }
}
