/*
 * Hosts the embedded Gecko browser that drives the app and turns its page title changes into local
 * actions. On the first timer tick the form calls CNN.Config, initializes XPCOM and creates
 * GeckoBrowser, which loads either the login page or the manage page for the configured user.
 * After each page completes, the title handler is attached and page functions are called through
 * javascript: URLs. The page answers by setting its document title to a two-character prefix
 * ending in a backtick, followed by data. Those prefixes lead to printing, printer choice, the QR
 * code dialog, login, or the second browser GeckoOrder, which covers palBrowser until its own
 * title starts with m`.
 */
using Gecko;
using Gecko.Events;
using System;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;

namespace orderprinter
{
    public partial class Starter : Form
    {
        /// <summary>
        /// Main browser, created on the first timer tick once XPCOM is initialized; every title
        /// command and every javascript: call goes through it.
        /// </summary>
        private Gecko.GeckoWebBrowser GeckoBrowser;
        /// <summary>
        /// Browser for order taking, created anew for each m`1 title and disposed when its own page
        /// sets an m` title.
        /// </summary>
        private Gecko.GeckoWebBrowser GeckoOrder;
        /// <summary>
        /// Last order JSON read from the order_json element, with its outer brackets trimmed;
        /// PrintPackage receives this string.
        /// </summary>
        public string CurrentOrder = "";
        /// <summary>
        /// Set on the first timer tick so that the startup in timer1_Tick runs once.
        /// </summary>
        private bool begin = false;

        public Starter()
        {
            InitializeComponent();
        }

        private void Starter_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Each if block below is tested against the same title in turn, and apart from the
        /// empty-order return none of them returns after a match.
        /// </summary>
        void GeckoBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
            string current_json;
            // Titles shorter than two characters are ignored, and this guard is what lets every
            // later Substring(0, 2) run without throwing.
            if (GeckoBrowser.DocumentTitle.Length < 2) return;
            if (GeckoBrowser.DocumentTitle == "e`")
            {
                // When auto open is configured, status(0) is sent to the page before the
                // application exits.
                if (CNN.AutoCloseOpen == "1") GeckoBrowser.Navigate("JavaScript:void(status(0))");
                Application.Exit();
            }
            // Only an exact i` title matches, unlike the prefix tests below; it sizes the form to
            // the configured window and moves it to the top-left corner.
            if (GeckoBrowser.DocumentTitle == "i`")
            {
                this.Width = CNN.WinFormWidth;
                this.Height = CNN.WinFormHeight;
                this.Location = new System.Drawing.Point(0, 0);
            }

            if (GeckoBrowser.DocumentTitle.Substring(0, 2) == "z`")
            {
                this.WindowState = FormWindowState.Minimized;
            }
            // Replace removes every g` in the title, not only the leading one, and the remainder
            // is parsed into CNN.printers.
            if (GeckoBrowser.DocumentTitle.Substring(0, 2) == "g`")
            {
                string s = GeckoBrowser.DocumentTitle.Replace("g`", "");
                CNN.printers = CNN.Json2DataTable(s);
            }

            
            // Both p` and r` read the order from the page element, not from the title.
            if ((GeckoBrowser.DocumentTitle.Substring(0, 2) == "p`") || (GeckoBrowser.DocumentTitle.Substring(0, 2)=="r`"))
            {
                current_json = ((Gecko.GeckoHtmlElement)GeckoBrowser.Document.GetElementById("order_json")).TextContent;
                // Trim removes [ and ] characters at both ends, so a one-element array [{...}]
                // becomes the object {...}, while an empty [] leaves an empty string and the
                // handler returns.
                CurrentOrder = current_json.Trim("[]".ToCharArray());
                if (CurrentOrder.Length == 0) return;

                JObject jo = JsonConvert.DeserializeObject<JObject>(CurrentOrder);
                string orderid = jo["orderid"].ToString();
                string totals = jo["totals"].ToString();
                string products = jo["products"].ToString();
                JArray jsonVal = CNN.Json2JArray(products);
                // products_price sums final_price times quantity. attrib_final adds each positive
                // attribute price once per product, while products_final multiplies it by that
                // product's quantity. One product with final_price 5, quantity 2 and one attribute
                // priced 0.50 gives products_price 10, attrib_final 0.50 and products_final 1.00.
                double products_price = 0; double sub_total = 0; double attrib_final = 0; double products_final = 0;
                for (int i = 0; i < jsonVal.Count; i++)
                {
                    double final_price = Convert.ToDouble(jsonVal[i]["final_price"].ToString());
                    double products_quantity = Convert.ToDouble(jsonVal[i]["products_quantity"].ToString());
                    products_price += final_price * products_quantity;

                    string attribs = jsonVal[i]["attribs"].ToString();
                    if (attribs.Length > 0)
                    {
                        DataTable dt_attrib = CNN.Json2DataTable(attribs);
                        foreach (DataRow r in dt_attrib.Rows)
                        {
                            // Attributes priced at zero or less add nothing to either sum.
                            if (Convert.ToDouble(r["price"]) > 0)
                            {
                                attrib_final += Convert.ToDouble(r["price"].ToString());
                                products_final += products_quantity * Convert.ToDouble(r["price"].ToString());
                            }
                        }
                    }
                }
                // Only the totals row titled exactly Sub-Total: is read. If several rows match,
                // the last one wins; if none matches, sub_total stays 0.
                DataTable dt_totals = CNN.Json2DataTable(totals);
                foreach (DataRow r in dt_totals.Rows)
                {
                    if (r["title"].ToString() == "Sub-Total:")
                    {
                        sub_total = Convert.ToDouble(r["value"]);
                    }
                }
                // All values are compared after rounding to 2 places. The page is asked for the
                // invoice when the subtotal matches neither the product sum nor the product sum
                // plus attrib_final, or when there are attribute prices and it equals the product
                // sum plus products_final. Otherwise the order prints here. With the numbers above,
                // a subtotal of 11.00 goes to the page, and 10.00 or 10.50 prints.
                if ((Math.Round(products_price, 2) != Math.Round(sub_total, 2)) && (Math.Round(sub_total, 2) != Math.Round(products_price + attrib_final, 2)) ||
                    (products_final > 0 && Math.Round(sub_total, 2) == Math.Round(products_price + products_final, 2)))
                {
                    // The order id is inserted into the script as it stands, without quotes.
                    GeckoBrowser.Navigate("JavaScript:void(get_order_invoice(" + orderid + ",true))");
                }
                else
                {
                    // Otherwise the package copy prints here, and a kitchen copy follows only when
                    // NotPrintToKitchen is exactly "0".
                    PrintImplement mPrint= new PrintImplement();
                    mPrint.PrintPackage(CurrentOrder); 
                    if (CNN.NotPrintToKitchen == "0") mPrint.PrintKitchen();
                }
            } 
            if (GeckoBrowser.DocumentTitle.Substring(0, 2) == "c`")
            {
                // The data after c` is split on |, with empty parts dropped. At least two parts
                // are required, but only the first, the sid, is used.
                string[] sidattid = GeckoBrowser.DocumentTitle.Replace("c`", "").Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (sidattid.Length > 1)
                {
                    string sid = sidattid[0];
                    // prn stays empty unless the user confirms the dialog, so cancelling sends
                    // nothing to the page.
                    PrintDialog dlg = new PrintDialog();
                    string prn = "";

                    dlg.PrinterSettings.PrinterName = prn;
                    if (dlg.ShowDialog() == DialogResult.OK) prn = dlg.PrinterSettings.PrinterName;
                    dlg.Dispose();

                    if (prn != "")
                    {
                        // Backslashes are doubled before quotes are escaped, so the printer name
                        // survives as a single-quoted script string. In the reverse order, the
                        // backslash added for each quote would be doubled too.
                        GeckoBrowser.Navigate("JavaScript:void(set_printer(" + sid + ",'" + prn.Replace("\\", "\\\\").Replace("'", "\\'") + "'))");
                    }
                }
            }
            // Uses the same split rule as c`; a test print is sent for the first part when it is
            // not empty.
            if (GeckoBrowser.DocumentTitle.Substring(0, 2) == "n`")
            {
                string[] sidattid = GeckoBrowser.DocumentTitle.Replace("n`", "").Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (sidattid.Length > 1)
                {
                    string sid = sidattid[0];
                    if (sid != "")
                    {
                        PrintImplement mPrint = new PrintImplement();
                        mPrint.TestPrint(sid);
                    }
                }

            }
            if (GeckoBrowser.DocumentTitle.Substring(0, 2) == "q`")
            {
                // Only the first character after q` is kept as the language id, and a bare q`
                // title makes this Substring throw.
                string langid = GeckoBrowser.DocumentTitle.Replace("q`", "").Substring(0, 1);

                frmQRcode frmQC = new frmQRcode(langid);
                frmQC.ShowDialog();
                frmQC.Dispose();
            }

            if (GeckoBrowser.DocumentTitle.Substring(0, 2) == "t`")
            {
                // Substring(2) keeps everything after the prefix, so a t` further on in the text
                // stays in the request.
                string reportRequest = GeckoBrowser.DocumentTitle.Substring(2);                 
                PrintImplement mPrint = new PrintImplement();
                mPrint.PrintReport(reportRequest);
            }

            // The name is taken only while no user name is set, so later o` titles are ignored; it
            // is then used to load the manage page.
            if ((GeckoBrowser.DocumentTitle.Substring(0, 2) == "o`") && (CNN.UserName.Length==0))
            {
                CNN.UserName = GeckoBrowser.DocumentTitle.Replace("o`","");
                try
                {
                    this.ControlBox = false;
                    GeckoBrowser.Navigate(CNN.website + "/" + CNN.subdir + "/manage/manage.php?name=" + CNN.UserName);
                }
                catch (Exception ex)
                {
                     label1.Text=ex.Message;
                }
             }
            if (GeckoBrowser.DocumentTitle.Substring(0, 2) == "m`") //Go  Order Taking
            {
                string lang = GeckoBrowser.DocumentTitle.Replace("m`", "");

                // Only m`1 opens the order browser; any other value after m` does nothing here.
                if (lang == "1")
                {
                    GeckoOrder = new Gecko.GeckoWebBrowser();
                    this.GeckoOrder.Parent = this.palOrder;
                    this.GeckoOrder.Dock = System.Windows.Forms.DockStyle.Fill;
                    this.GeckoOrder.Location = new System.Drawing.Point(0, 0);
                    this.GeckoOrder.Size = new System.Drawing.Size(804, 653);
                    GeckoOrder.DocumentCompleted += new EventHandler<GeckoDocumentCompletedEventArgs>(GeckoOrder_DocumentCompleted);
                    GeckoOrder.Navigate(CNN.website + "/" + CNN.subdir + "/manage/home.php?name=" + CNN.UserName);
                }
            }
        }
        /// <summary>
        /// Runs after each load in the main browser. Removing the title handler before adding it
        /// keeps exactly one subscription however many pages load. The javascript: calls then push
        /// local settings into the page.
        /// </summary>
        private void GeckoBrowser_DocumentCompleted(object sender, GeckoDocumentCompletedEventArgs e)
        {
            label1.Text = "Connected.";
            BackgroundImage = null;
            this.Text = "Jalnoto Order System";
            GeckoBrowser.DocumentTitleChanged -= new EventHandler(GeckoBrowser_DocumentTitleChanged);
            GeckoBrowser.DocumentTitleChanged += new EventHandler(GeckoBrowser_DocumentTitleChanged);
            if (CNN.AutoCloseOpen == "1") GeckoBrowser.Navigate("JavaScript:void(set_auto_open())");
            if (CNN.ViewInClient == "1") GeckoBrowser.Navigate("JavaScript:void(set_view_client())");
            if (CNN.HidePaymentMethod != "1") GeckoBrowser.Navigate("JavaScript:void(show_payment_method())");
            if (CNN.HideCreditCardLastFour != "1") GeckoBrowser.Navigate("JavaScript:void(set_cc_last4())");
            // The page receives the login name when one is set, or else the user name, in each
            // case with @user.com appended and escaped for a single-quoted script string.
            if (CNN.UserName.Length > 0)
            {
                if (CNN.LoginName.Trim().Length == 0)
                {
                    GeckoBrowser.Navigate("JavaScript:void(set_username('" + CNN.UserName.Replace("\\", "\\\\").Replace("'", "\\'") + "@user.com'))");
                }
                else
                {
                    GeckoBrowser.Navigate("JavaScript:void(set_username('" + CNN.LoginName.Replace("\\", "\\\\").Replace("'", "\\'") + "@user.com'))");
                }
            }
            if (CNN.CloseLunch != "") GeckoBrowser.Navigate("JavaScript:void(set_lunch_off('" + CNN.CloseLunch + "'))");
            if (CNN.Language != "1") GeckoBrowser.Navigate("JavaScript:void(set_english())");
            // Quick logon with a known user sizes the form to the configured window and calls
            // login_ok; otherwise the form gets a fixed size of 420 by 330.
            if ((CNN.QuickLogon == "1") && (CNN.UserName.Length > 0))
            {
                this.Width = CNN.WinFormWidth;
                this.Height = CNN.WinFormHeight;
                this.Location = new System.Drawing.Point(0, 0);
                GeckoBrowser.Navigate("JavaScript:void(login_ok())");
            }
            else
            {
                this.Width = 420;
                this.Height = 330;

            }
            palBrowser.Visible = true;
            label1.Visible = false;
        }

        /// <summary>
        /// When the order page finishes loading, the order panel fills the whole form and
        /// palBrowser is hidden while its browser keeps running. setRowCol then passes the grid
        /// counts and window size to the main page.
        /// </summary>
        private void GeckoOrder_DocumentCompleted(object sender, GeckoDocumentCompletedEventArgs e)
        {
            GeckoBrowser.Navigate("JavaScript:void(clear_title())");
            GeckoOrder.DocumentTitleChanged -= new EventHandler(GeckoOrder_DocumentTitleChanged);
            GeckoOrder.DocumentTitleChanged += new EventHandler(GeckoOrder_DocumentTitleChanged);
            palOrder.Visible = true;
            palBrowser.Visible = false;
            this.ControlBox = true;
            palOrder.Top = 0;
            palOrder.Left = 0;
            palOrder.Width = this.Width;
            palOrder.Height = this.Height;
            GeckoBrowser.Navigate("JavaScript:void(setRowCol(" + CNN.CataCols + "," + CNN.CataRows + "," + CNN.MenuCols + "," + CNN.MenuRows + ","
                + CNN.WinFormWidth + "," + CNN.WinFormHeight + "))");
        }

        /// <summary>
        /// An m` title from the order page swaps the panels back and disposes GeckoOrder; the next
        /// m`1 from the main page builds a new one.
        /// </summary>
        private void GeckoOrder_DocumentTitleChanged(object sender, EventArgs e)
        {
            if (GeckoOrder.DocumentTitle.Length >= 2 && GeckoOrder.DocumentTitle.Substring(0, 2) == "m`")
            {
                palOrder.Visible = false;
                palBrowser.Visible = true;
                GeckoOrder.Dispose();
            }
        }

        /// <summary>
        /// Runs every 400 ms. Each tick fits palBrowser to the form unless the form is minimized.
        /// The first tick also does the one-time startup, and begin is set before that startup so
        /// later ticks skip it.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
            {
                palBrowser.Top = 0;
                palBrowser.Left = 0;
                palBrowser.Width = this.Width - 7;
                palBrowser.Height = this.Height;
            }

            if (begin == false)
            {
                begin = true;
                CNN.Config();

                // The xulrunner folder is expected beside the executable, and Xpcom.Initialize has
                // to run before any GeckoWebBrowser is created.
                int topPos = Application.ExecutablePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                string APPPath = Application.ExecutablePath.Substring(0, topPos);
                string xulPath = APPPath + "\\xulrunner";
                Xpcom.Initialize(xulPath);

                GeckoBrowser = new Gecko.GeckoWebBrowser();
                this.GeckoBrowser.Parent = this.palBrowser;
                this.GeckoBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
                this.GeckoBrowser.Location = new System.Drawing.Point(0, 0);
                this.GeckoBrowser.Size = new System.Drawing.Size(804, 653);
                GeckoBrowser.DocumentCompleted += new EventHandler<GeckoDocumentCompletedEventArgs>(GeckoBrowser_DocumentCompleted);

                label1.Text = "Connect to Server...";

                try
                {
                    // A blank user name opens the login page with the control box shown; a
                    // configured one goes straight to the manage page.
                    if (CNN.UserName.Trim().Length==0)
                    {
                        this.ControlBox = true;
                        GeckoBrowser.Navigate(CNN.website + "/" + CNN.subdir + "/manage/index.php");
                    }
                    else
                    { 
                        GeckoBrowser.Navigate(CNN.website + "/" + CNN.subdir + "/manage/manage.php?name=" + CNN.UserName);
                    }
                }
                catch (Exception ex)
                {
                    label1.Text=ex.Message;
                }
            }
        }

        /// <summary>
        /// Clicking the status label exits the application.
        /// </summary>
        private void label1_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
