using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Gecko;
using Newtonsoft.Json;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace orderprinter.Tests
{
    /// <summary>
    /// Starts the shell as Program does, with its App.config changed by the given "key=value" settings and the
    /// site's stand-in pages copied to a temp folder; signals are written into those pages as the site would.
    /// </summary>
    public class Shell : IDisposable
    {
        private static readonly string pdf = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
        public readonly string Site = new Uri(Path.Combine(Path.GetTempPath(), "orderprinter-tests-site")).AbsoluteUri;
        // Mono reads App.config once and keeps it: the settings are changed in what it keeps.
        private static readonly AppSettingsSection config = ((Configuration)typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem")
            .GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(typeof(ConfigurationManager)
            .GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))).AppSettings;
        private static readonly string[] defaults = config.Settings.AllKeys.Select(k => k + "=" + config.Settings[k].Value).ToArray();
        private readonly string[] printedBefore = Pdfs();
        public readonly Starter Starter = new Starter();
        public readonly StringWriter Output = new StringWriter();

        public Shell(params string[] settings)
        {
            foreach (string s in defaults.Concat(new[] { "website=" + Site }).Concat(settings))
            {
                string[] kv = s.Split(new[] { '=' }, 2);
                config.Settings[kv[0]].Value = kv[1];
            }
            string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
            foreach (string f in Directory.GetFiles(stubs, "*", SearchOption.AllDirectories))
            {
                string to = new Uri(Site).LocalPath + f.Substring(stubs.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to, true);
            }
            // The printer table lives as long as the program: each shell starts with none, as the program does.
            CNN.printers = CNN.printers.Clone();
            Console.SetOut(Output);
            Starter.Show();
            WaitFor(() => Label.Text != "Loading" && Label.Text != "Connect to Server...");
        }

        public Control Label { get { return Starter.Controls["label1"]; } }

        public Control Pages { get { return Starter.Controls["palBrowser"]; } }

        public GeckoWebBrowser Browser { get { return (GeckoWebBrowser)Pages.Controls[0]; } }

        /// <summary>
        /// Writes the title (and the order_json element) into a page, and waits until the browser shows it.
        /// </summary>
        public void Signal(string title, string order = "", string page = "manage.php", GeckoWebBrowser browser = null)
        {
            File.WriteAllText(new Uri(Site + "/order/manage/" + page).LocalPath, "<html><head><title>" + WebUtility.HtmlEncode(title)
                + "</title></head><body><div id=\"order_json\">" + WebUtility.HtmlEncode(order) + "</div></body></html>");
            browser = browser ?? Browser;
            Xunit.Assert.True(WaitFor(() => browser.DocumentTitle == title), "the page shows " + title);
        }

        public bool WaitFor(Func<bool> done, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return done();
        }

        private static string[] Pdfs()
        {
            return Directory.Exists(pdf) ? Directory.GetFiles(pdf, "*.pdf") : new string[0];
        }

        public static string Run(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text;
            }
        }

        /// <summary>
        /// Each PDF that CUPS-PDF wrote since the shell started, in the order of the jobs.
        /// </summary>
        public string[] PrintedFiles()
        {
            WaitFor(() => Run("lpstat", "-o").Trim() == "", 60);
            return Pdfs().Except(printedBefore).OrderBy(f => int.Parse(Regex.Match(f, @"job_(\d+)").Groups[1].Value)).ToArray();
        }

        /// <summary>
        /// The text of each PDF printed since the shell started, its white space folded.
        /// </summary>
        public string[] Printed()
        {
            return PrintedFiles().Select(f => Regex.Replace(Run("pdftotext", "-layout \"" + f + "\" -"), @"\s+", " ")).ToArray();
        }

        public void Dispose()
        {
            Starter.Dispose();
        }

        private static string B(string s)
        {
            return CNN.ToBase64String(s);
        }

        public static object Product(string model, string ename, string cname, double price, int quantity, string printers, params object[] attribs)
        {
            return new { model, sename = B(ename), scname = B(cname), final_price = price.ToString("0.00"), products_quantity = quantity.ToString(), printers, attribs = attribs.Length > 0 ? (object)attribs : "" };
        }

        public static object Attrib(string value, string cname, double price)
        {
            return new { module = "- ", value = B(value), cname = B(cname), price = price.ToString("0.00"), prefix = "+" };
        }

        /// <summary>
        /// A one-element order array as the manage page holds it, with the fields PrintImplement reads.
        /// </summary>
        public static string Order(double subtotal, string type, string payment, string po, string zv, params object[] products)
        {
            return JsonConvert.SerializeObject(new[] { new {
                orderid = 501, todaysid = 12, order_type = type, rest_name = "Golden Wok", rest_address = "1 Main St, Salem", rest_tel = "555-0100",
                date_purchased = "2026-12-13 12:30:00", user_id = B("3"), delivery_name = B("Ann"), delivery_street = B("2 Elm St"), delivery_city = B("Salem"),
                delivery_postcode = B("12345"), delivery_telephone = B("555-0101"), delivery_instruction = "", payment_method = B(payment),
                py_number = B("4111...1111"), ep_number = B("12/29"), po_number = B(po), zv_number = B(zv),
                totals = new[] { new { title = "Sub-Total:", value = subtotal.ToString("0.00") }, new { title = "Total:", value = (subtotal + 1).ToString("0.00") } },
                products } });
        }

        public static string Printers(params string[] rows)
        {
            return JsonConvert.SerializeObject(rows.Select(r => r.Split(',')).Select(r => new { printer_id = int.Parse(r[0]), printer_name = "PDF",
                print_to_desc = r[1], print_location = r[1], package_language = r[2], kitchen_language = r[2] }));
        }
    }
}
