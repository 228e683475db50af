/*
 * Keeps the program's settings as static fields, loads them from App.config, holds the printer
 * table and offers small helpers used around printing. Config must run before the settings are
 * read, because it copies each matching App.config value over its field's starting value. The
 * helpers cover several jobs: turning JSON into a DataTable or JArray, converting between UTF-8
 * text and Base64, formatting amounts, measuring text, drawing a QR code and undoing the digit
 * shift on card numbers. The printer table is a single shared DataTable, so every reader sees
 * whatever rows were last put into it.
 */
using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace orderprinter
{
    /// <summary>
    /// 全局设置及公用函数
    /// </summary>
    static class CNN
    {
        /// <summary>
        /// Each string setting starts empty and each numeric one starts at zero, and it keeps that
        /// value unless Config finds an App.config key with the same name.
        /// </summary>
        public static string website = "";
        public static string subdir = "";
        public static string UserName = "";
        public static string LoginName = "";
        public static string QuickLogon = "";
        public static string Language = "";
        public static string AutoCloseOpen = "";
        public static string ViewInClient = "";
        public static string HidePaymentMethod = "";
        public static string HideCreditCardLastFour = "";
        public static string CloseLunch = "";
        public static string NotPrintToKitchen = "";
        public static string PackagePrintCountForPrintID = "";
        public static string PrintOnLineOrderTag = "";
        public static string PrintOrderID = "";
        public static string PickUpNeedCustomerAddress = "";
        public static string PrintSignature = "";
        public static string KitchenPrintRestInfo = "";
        public static string KitchenTitleAlign = "";
        public static string KitchenPrintCustInfo = "";
        public static string KitchenSpecialPrice = "";
        public static string KitchenPrice = "";
        public static string CataCols = "";
        public static string CataRows = "";
        public static string MenuCols = "";
        public static string MenuRows = "";
        public static int WinFormWidth;
        public static int WinFormHeight;
        public static int intPrintAreaWidth;
        public static int PackagePrintCount;
        public static int DeliveryPackagePrintCount;
        public static int PackagePrintCountForCredit;
        public static float PrintFontSize;
        public static float PrintMenuFontSize;
        public static float PrintCMenuFontSize;
        public static float PrintCustInfoFontSize;
        public static float PrintLineSpace;

        //打印机列表,由网页发送(g`)
        public static DataTable printers = NewPrinters();

        /// <summary>
        /// Builds the empty printer table with six untyped columns, which therefore hold strings;
        /// JSON printer lists are expected to fill these columns.
        /// </summary>
        private static DataTable NewPrinters()
        {
            DataTable dt = new DataTable();
            foreach (string c in new string[] { "printer_id", "printer_name", "print_to_desc", "print_location", "package_language", "kitchen_language" })
                dt.Columns.Add(c);
            return dt;
        }

        /// <summary>
        /// 读取App.config的设置,键名即成员名
        /// </summary>
        public static void Config()
        {
            // GetFields() returns the public fields, so every setting above and the printers table
            // are looked up as App.config keys.
            foreach (System.Reflection.FieldInfo f in typeof(CNN).GetFields())
            {
                string s = ConfigurationManager.AppSettings[f.Name];
                // The invariant culture makes a value such as "10.5" parse the same on any machine
                // locale; a key that is present but does not parse as its field's type throws, and
                // a missing key leaves the field unchanged.
                if (s != null) f.SetValue(null, Convert.ChangeType(s, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public static DataTable Json2DataTable(string json)
        {
            return JsonConvert.DeserializeObject<DataTable>(json);
        }

        public static JArray Json2JArray(string json)
        {
            return JArray.Parse(json);
        }

        public static string UnBase64String(string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        public static string ToBase64String(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        public static string StringFormat(double d, string format)
        {
            return d.ToString(format);
        }

        /// <summary>
        /// 金额右对齐到指定宽度
        /// </summary>
        public static string rdm(double d, int width)
        {
            // Uses two decimals in the current culture and pads on the left; PadLeft never cuts,
            // so 1234 at width 3 stays "1234.00", and 20.5 at width 10 becomes five spaces
            // followed by "20.50".
            return d.ToString("0.00").PadLeft(width);
        }

        public static int strLinenum(string s)
        {
            // Counts the pieces between '\n' characters, so "" gives 1 and a trailing newline adds
            // an empty piece ("a\n" gives 2); a '\r' stays inside its piece.
            return s.Split('\n').Length;
        }

        public static int getGrapStrSize(Graphics g, string s, Font font)
        {
            // The measured width is truncated to whole pixels.
            return (int)g.MeasureString(s, font).Width;
        }

        public static Bitmap GetQRCodeBmp(string text)
        {
            // Uses error correction level Q and draws 5 pixels per module.
            return new QRCode(new QRCodeGenerator().CreateQrCode(text, QRCodeGenerator.ECCLevel.Q)).GetGraphic(5);
        }

        /// <summary>
        /// 解出网页加密的刷卡账号中段:每位数字d为(d - userid - day) mod 10
        /// </summary>
        public static string dcAccnoMid(string code, int userid, int day)
        {
            StringBuilder sb = new StringBuilder();
            // In C# the % operator keeps the sign of the dividend, so 10 is added and % is applied
            // again to land in 0..9; for example '8' with userid 3 and day 13 gives 8-16=-8, then
            // -8%10=-8, then 2. Characters that are not digits are copied unchanged.
            foreach (char c in code)
                sb.Append(c >= '0' && c <= '9' ? (char)('0' + ((c - '0' - userid - day) % 10 + 10) % 10) : c);
            return sb.ToString();
        }
    }
}
