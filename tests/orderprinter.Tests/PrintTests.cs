/*
 * Sends printer tables and orders to the shell as page signals and reads back the text of each PDF
 * printed, in job order. The tests cover the package slip and kitchen tickets, copy counts, card
 * slips, languages, the totals check, the sales report and a test page.
 */
using System.Linq;
using Xunit;

namespace orderprinter.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// Two items at 5.00 with one Egg attribute at +0.50, sent only to the printer with id 12.
        /// </summary>
        private static readonly object rice = Shell.Product("A1", "Fried Rice", "Chao Fan", 5, 2, "12", Shell.Attrib("Egg", "Dan", 0.5));
        /// <summary>
        /// One item at 3.00 with no attribute, sent only to the printer with id 2.
        /// </summary>
        private static readonly object soup = Shell.Product("B2", "Wonton Soup", "Hun Tun", 3, 1, "2");

        [Fact]
        public void OrderPrintsThePackageSlipAndATicketPerKitchenPrinter()
        {
            using (Shell shell = new Shell("UserName=bob"))
            {
                // Kitchen 2 is named after kitchen 12, whose id holds it.
                shell.Signal("g`" + Shell.Printers("1,Package,0", "12,Kitchen,0", "2,Kitchen,0"));
                // Shell.Order sets Total one above the subtotal, so a subtotal of 13 prints Total:
                // 14.00.
                shell.Signal("p`", Shell.Order(13, "Pick up", "Cash", "", "", rice, soup));
                // The jobs are ordered by number: the package slip first, then the ticket for
                // kitchen 12, then the ticket for kitchen 2.
                string[] printed = shell.Printed();
                Assert.Equal(3, printed.Length);
                foreach (string text in new[] { "Golden Wok", "1 Main St, Salem", "Pick up #12", "Ann", "Call Back: 555-0101", "2xA1 Fried Rice", "5.00",
                    "- Egg", "+0.50", "1xB2 Wonton Soup", "Sub-Total:", "13.00", "Total:", "14.00", "Payment Method:Cash", "Tel:555-0100" })
                    Assert.Contains(text, printed[0]);
                // Each kitchen ticket holds only the items whose printers field names that
                // kitchen.
                Assert.Contains("2xA1 Fried Rice", printed[1]);
                Assert.DoesNotContain("Soup", printed[1]);
                Assert.Contains("1xB2 Wonton Soup", printed[2]);
                Assert.DoesNotContain("Rice", printed[2]);
            }
        }

        [Theory]
        [InlineData(13.5, false)]
        [InlineData(13, false)]
        [InlineData(12, true)]
        [InlineData(14, true)]
        [InlineData(3, false, true)]
        public void TotalsCheckAsksThePageForTheInvoiceOnAMismatch(double subtotal, bool asked, bool soupOnly = false)
        {
            // Products 2 x 5.00 + 1 x 3.00 = 13.00 with a 0.50 attribute on the first: 13.50 prints too,
            // 14.00 (the attribute counted per item) asks for the invoice. The soup alone, with no attribute, prints at 3.00.
            using (Shell shell = new Shell("UserName=bob"))
            {
                // The r` signal runs the totals check without printing, comparing the products
                // against the order's Sub-Total.
                shell.Signal("r`", Shell.Order(subtotal, "Pick up", "Cash", "", "", soupOnly ? new[] { soup } : new[] { rice, soup }));
                // The request names order id 501, which Shell.Order always uses.
                Assert.Equal(asked, shell.Output.ToString().Contains("javascript: void(get_order_invoice(501,true))"));
            }
        }

        [Fact]
        public void CopyCountsFollowTheSettings()
        {
            // These settings raise the package copy counts and stop kitchen printing.
            using (Shell shell = new Shell("UserName=bob", "PackagePrintCount=2", "PackagePrintCountForPrintID=4:1", "PackagePrintCountForCredit=2", "NotPrintToKitchen=1"))
            {
                shell.Signal("g`" + Shell.Printers("1,Package,0", "4,Package,0", "2,Kitchen,0"));
                shell.Signal("p`", Shell.Order(13, "Delivery", "Credit Card", "", "", rice, soup));
                string[] printed = shell.Printed();
                // Five package copies in all for this credit card delivery, with no kitchen ticket
                // among them.
                Assert.Equal(5, printed.Length);
                Assert.All(printed, text => Assert.Contains("Delivery #12", text));
            }
        }

        [Fact]
        public void CardPaymentAlsoPrintsTheTerminalCardSlip()
        {
            using (Shell shell = new Shell("UserName=bob", "NotPrintToKitchen=1", "intPrintAreaWidth=300"))
            {
                // One package printer and no kitchen printing, so any second job can only be the
                // card slip.
                shell.Signal("g`" + Shell.Printers("1,Package,0"));
                // user 3 on the 13th: each digit was sent shifted by 16.
                shell.Signal("p`", Shell.Order(13, "Pick up", "Credit Card", "89012345", "56876789", rice, soup));
                string[] printed = shell.Printed();
                Assert.Equal(2, printed.Length);
                // The package slip shows the last four digits of the card, and the separate
                // terminal slip follows it.
                Assert.Contains("(C C Last 4 No.:1111)", printed[0]);
                foreach (string text in new[] { "Terminal Credit Card", "AccNo:**** **** **** 1111", "Exp Date:12/29", "Zip Code:90210", "CCV Code:***", "Credit Amount: $14.00" })
                    Assert.Contains(text, printed[1]);
            }
        }

        [Fact]
        public void PackageLanguagesChooseTheNames()
        {
            using (Shell shell = new Shell("UserName=bob", "NotPrintToKitchen=1"))
            {
                // Package language 1 prints only the second set of names, and language 2 prints
                // both sets.
                shell.Signal("g`" + Shell.Printers("1,Package,1", "4,Package,2"));
                shell.Signal("p`", Shell.Order(13, "Pick up", "Cash", "", "", rice, soup));
                string[] printed = shell.Printed();
                Assert.Contains("2xA1 Chao Fan", printed[0]);
                Assert.Contains("- Dan", printed[0]);
                Assert.DoesNotContain("Fried Rice", printed[0]);
                Assert.DoesNotContain("Egg", printed[0]);
                // With language 2 both names appear, for the product and for its attribute.
                foreach (string text in new[] { "2xA1 Chao Fan", "2xA1 Fried Rice", "- Dan", "- Egg" })
                    Assert.Contains(text, printed[1]);
            }
        }

        [Fact]
        public void ViewInClientPrintsNothing()
        {
            using (Shell shell = new Shell("UserName=bob", "ViewInClient=1"))
            {
                shell.Signal("g`" + Shell.Printers("1,Package,0", "2,Kitchen,0"));
                shell.Signal("p`", Shell.Order(13, "Pick up", "Cash", "", "", rice, soup));
                // With ViewInClient set, neither an order nor a report signal produces a print
                // job.
                shell.Signal("t`Today`[]");
                Assert.Empty(shell.Printed());
            }
        }

        [Fact]
        public void ReportPrintsTheSalesByOrderType()
        {
            using (Shell shell = new Shell("UserName=bob"))
            {
                // Titles and payment methods travel as Base64, as the page sends them; amounts and
                // ids are plain numbers.
                string rows = Newtonsoft.Json.JsonConvert.SerializeObject(new[] {
                    new { title = CNN.ToBase64String("Pick up"), payment_method = CNN.ToBase64String("Cash"), todaysid = 1, amount = 10.0, tax = 0.8, tips = 1.0, subtotal = 8.2, dcharge = 0.0, date_purchased = "2026-12-13 11:00:00" },
                    new { title = CNN.ToBase64String("Delivery"), payment_method = CNN.ToBase64String("Credit Card"), todaysid = 2, amount = 20.0, tax = 1.5, tips = 2.0, subtotal = 14.5, dcharge = 2.0, date_purchased = "2026-12-13 12:00:00" } });
                shell.Signal("t`Sales Report`" + rows);
                string report = shell.Printed().Single();
                // The totals add across both rows: tax 0.8+1.5=2.30, tips 1+2=3.00, amount
                // 10+20=30.00; "Credit Card" prints as "2# Credit 20.00".
                foreach (string text in new[] { "Order Report", "bob", "Sales Report", "### List for Pick up", "1# Cash 10.00", "### List for Delivery", "2# Credit 20.00",
                    "Delivery Item(s): 1", "Delivery Total: 20.00", "Order Total Count: 2", "Total Tax: 2.30", "Total Delivery Charge: 2.00", "Total Tips: 3.00", "Total(Inc Tips): 30.00" })
                    Assert.Contains(text, report);
                // An order type with no rows gets no section in the report.
                Assert.DoesNotContain("Dine In", report);
            }
        }

        [Fact]
        public void TestPageGoesToTheNamedPrinter()
        {
            using (Shell shell = new Shell("UserName=bob"))
            {
                // The part before "|" names the printer the test page goes to, and its name
                // appears on the page.
                shell.Signal("n`PDF|x");
                Assert.Contains("PDF", shell.Printed().Single());
            }
        }
    }
}
