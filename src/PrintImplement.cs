/*
 * Prints restaurant order tickets with System.Drawing.Printing: a package ticket for each
 * "Package" printer, kitchen tickets for the printers that products are routed to, a sales report
 * and a card slip. PrintPackage stores the order JSON in order_json and starts printing, and every
 * page handler reads the order back from that field, so the field must be set before Print is
 * called. While it draws products, Package_PrintPage builds printer_list, which PrintKitchen then
 * uses to choose kitchen printers. For that reason PrintKitchen only has work to do after a
 * package page has been printed for the same order. All layout goes through the printLine2e
 * overloads, which move a running yPos down the page in points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace orderprinter
{
    /// <summary>
    /// 负责打印业务的类
    /// </summary>
    class PrintImplement
    {
        /// <summary>
        /// Order JSON shared by PrintPackage, PrintKitchen and the page handlers for the package,
        /// kitchen and card pages; each handler parses it again on every page.
        /// </summary>
        private string order_json="";
        /// <summary>
        /// Kept in the form "|id|id|", with a bar before and after every id so that a lookup for
        /// "|1|" cannot match id 11. "|" alone means no kitchen printer was found;
        /// Package_PrintPage rebuilds it and Kitchen_Page resets it to "|".
        /// </summary>
        private string printer_list = "|";      //该单涉及之厨房打印机ID列表

        //打印字体对象
        private Font menuFont = new Font("GulimChe", 14f, FontStyle.Bold);
        /// <summary>
        /// These field values are only the starting fonts: setPrintFont disposes them and replaces
        /// them with sizes from CNN, so kitchen, report and card pages printed before any
        /// PrintPackage call use these defaults.
        /// </summary>
        private Font CmenuFont = new Font("黑体", 14f, FontStyle.Bold);
        private Font CustInfoFont = new Font("黑体", 14f, FontStyle.Bold);
        private Font menuattribFont = new Font("GulimChe", 12f, FontStyle.Bold);       
        private Font CmenuattribFont = new Font("宋体", 12f, FontStyle.Bold);       
        private Font cufntB = new Font("GulimChe", 12f, FontStyle.Bold);
        private Font adfont = new Font("GulimChe", 12f, FontStyle.Regular);
        private Font titlefont = new Font("GulimChe", 14f, FontStyle.Bold);
        private Font titleheadfont = new Font("Tw Cen MT", 14f, FontStyle.Bold);
        private Font cufnt = new Font("GulimChe", 12f); 
        private Font fnt = new Font("GulimChe", 10f);      //初始化信息字体
        /// <summary>
        /// Static, so one instance is shared by every PrintImplement. Its Alignment stays at the
        /// StringFormat default until setPrintFont sets it to Center, so centered lines only come
        /// out centered after a PrintPackage call has run.
        /// </summary>
        private static StringFormat fmt = new StringFormat(StringFormatFlags.LineLimit);
        
        /// <summary>
        /// Rebuilds the fonts from the configured sizes on each PrintPackage call. Attribute,
        /// address and small-text fonts are two points smaller than their base size; for example,
        /// with PrintMenuFontSize 14, menuattribFont becomes 12. fnt is neither disposed nor
        /// rebuilt here, so the report body always uses its 10pt default.
        /// </summary>
        private void setPrintFont()
        {            
            // The old fonts are disposed before the fields are replaced, so no other code may keep
            // a reference to one of these Font objects past this call.
            foreach (Font f in new Font[] { menuFont, CmenuFont, CustInfoFont, menuattribFont, CmenuattribFont, cufntB, adfont, titlefont, titleheadfont, cufnt })
                f.Dispose();
            menuFont = new Font("GulimChe", CNN.PrintMenuFontSize, FontStyle.Bold);
            CmenuFont = new Font("黑体", CNN.PrintCMenuFontSize, FontStyle.Bold);
            CustInfoFont = new Font("黑体", CNN.PrintCustInfoFontSize, FontStyle.Bold);
            menuattribFont = new Font("GulimChe", CNN.PrintMenuFontSize-2, FontStyle.Bold);            
            CmenuattribFont = new Font("宋体", CNN.PrintCMenuFontSize-2, FontStyle.Bold);            
            cufntB = new Font("GulimChe", CNN.PrintFontSize-2, FontStyle.Bold);
            adfont = new Font("GulimChe", CNN.PrintFontSize-2, FontStyle.Regular);
            titlefont = new Font("GulimChe", CNN.PrintFontSize, FontStyle.Bold);
            titleheadfont = new Font("Tw Cen MT", CNN.PrintFontSize, FontStyle.Bold);
            cufnt = new Font("GulimChe", CNN.PrintFontSize-2);
            fmt.Alignment = StringAlignment.Center;
        }
        /// <summary>
        /// 打印一行起始位置居中
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Line"></param>
        /// <param name="fnt"></param>
        /// <param name="xpos"></param>
        /// <param name="ypos"></param>
        /// <param name="iscenter"></param>
        private void printLine2e(Graphics g, string Line, Font fnt, float xpos, ref float ypos,bool iscenter)
        {
            // The line height is the font height times CNN.strLinenum(Line), so a text that counts
            // as two lines reserves twice the height; with a 20pt font height and two lines,
            // textHeight is 40.
            float textHeight = fnt.GetHeight(g) * CNN.strLinenum(Line);
            RectangleF rect = new RectangleF(xpos, ypos, CNN.intPrintAreaWidth, ypos + textHeight);
            if (iscenter)
            {
                g.DrawString(Line, fnt, Brushes.Black, rect, fmt);
            }
            else
            {
                g.DrawString(Line, fnt, Brushes.Black, rect);
            }
            // The cursor moves down by the text height plus the configured line space; for
            // example, textHeight 40 and PrintLineSpace 3 move ypos down by 43. The next caller
            // starts drawing from the new value.
            ypos = ypos + (textHeight + CNN.PrintLineSpace);
        }
        /// <summary>
        /// 打印一行，但y起始位置不变
        /// </summary>
        /// <param name="g"></param>
        /// <param name="Line"></param>
        /// <param name="fnt"></param>
        /// <param name="xpos"></param>
        /// <param name="ypos"></param>
        private void printLine2e(Graphics g, string Line, Font fnt, float xpos, float ypos)
        {
            // This overload takes ypos by value and never moves it. Callers draw a left-hand label
            // with it and then a right-hand value on the same row through the ref overload, which
            // advances the cursor once for both.
            float textHeight = fnt.GetHeight(g)*CNN.strLinenum(Line);
            RectangleF rect = new RectangleF(xpos, ypos, CNN.intPrintAreaWidth, ypos + textHeight);
            g.DrawString(Line, fnt, Brushes.Black, rect);
        }

        /// <summary>
        /// 打印包装条 ,及打印3联刷卡单
        /// </summary>
        /// <param name="Json"></param>
        public void PrintPackage(String Json)
        {
            // Returns at once when ViewInClient is "1", so no package, kitchen-list or card output
            // happens; PrintKitchen then also finds printer_list empty unless it was filled
            // earlier.
            if (CNN.ViewInClient == "1") return;
            // Must be stored before any Print call, because Package_PrintPage and
            // PaintTermCreditPage read the order only from this field.
            order_json=Json;
            if (order_json.Length == 0) return;

            Newtonsoft.Json.Linq.JObject jvp = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(order_json);
            // These fields are indexed directly, so the JSON must contain po_number, zv_number,
            // order_type and payment_method even when they are empty.
            string po_number = CNN.UnBase64String(jvp["po_number"].ToString()).Trim();//刷卡交易编号            
            string zv_number = CNN.UnBase64String(jvp["zv_number"].ToString()).Trim();//预借授权交易编号
            string order_type = jvp["order_type"].ToString();
            string payment_method = CNN.UnBase64String(jvp["payment_method"].ToString()).Trim(); //支付方式
                        
            // Fonts are rebuilt before printing so that every page below, and any kitchen ticket
            // printed afterwards, uses the configured sizes.
            setPrintFont();

            // Every printer row whose print_to_desc is 'Package' gets its own document, copies and
            // extra copies.
            DataRow[] drs = CNN.printers.Select("print_to_desc = 'Package'");
            string pname = "";
            if (drs.Length > 0)
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    pname = drs[i]["printer_name"].ToString().Trim();
                    // Base copy count: 1, or PackagePrintCount when that is greater than 1, so 0
                    // or negative settings still print one copy.
                    int ipc=1;                    
                    if(CNN.PackagePrintCount>1)
                        ipc=CNN.PackagePrintCount;
                    //判断打印机ID及打印次数
                    if (CNN.PackagePrintCountForPrintID.Length > 0)
                    {
                        // The setting is read as "printerId:count"; for example, "3:2" gives
                        // printer 3 two copies. Any other shape, such as "3" or "3:2:1", is
                        // ignored and the base count stays. A count that fails to parse keeps the
                        // base count.
                        string[] sp=CNN.PackagePrintCountForPrintID.Split(":".ToCharArray(),StringSplitOptions.RemoveEmptyEntries); 
                        if(sp.Length==2)
                        {
                            if(sp[0].Trim()==drs[i]["printer_id"].ToString().Trim())
                            {
                                try{
                                    ipc=Convert.ToInt32(sp[1]);
                                    }catch{}
                                if(ipc<1) ipc=1; 	//如果总共不够打印1张，则至少打印1张
                            }
                        }
                    }                    
                    PrintDocument pd = new PrintDocument();
                    //指定需要使用的打印机名称，使用默认打印机则不需要这句话
                    pd.PrinterSettings.PrinterName = pname;
                    // package_language is carried in DocumentName because the PrintPage handler
                    // only receives the document as sender; Package_PrintPage reads it back as
                    // "0", "1" or "2".
                    pd.DocumentName = drs[i]["package_language"].ToString().Trim();
                    //申明一个打印文档的PrintPage事件。此事件在该文档进行打印时发生。
                    pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(Package_PrintPage);
                    // The IsValid check sits inside the loop, so an unknown printer name skips
                    // every copy silently instead of throwing.
                    for(int j1=0;j1<ipc;j1++)
                    {
                        if (pd.PrinterSettings.IsValid)//检查打印机名字是否有效
                        pd.Print();
                    }
                    //end print package 打印包装条结束

                    
                    int printCount=1;
                    //外卖单打印张数
                    if (CNN.DeliveryPackagePrintCount > 1 && (order_type == "Delivery"))
                    {
                        // Delivery orders can raise the extra-copy total; the card-payment rule
                        // below replaces it only when its own count is larger.
                        printCount=CNN.DeliveryPackagePrintCount;                        
                    }
                    //指定支付方式为刷卡打印张数
                    if (CNN.PackagePrintCountForCredit > 1 && (payment_method == "Credit Card"))
                    {
                        if (CNN.PackagePrintCountForCredit > printCount) printCount = CNN.PackagePrintCountForCredit;
                    }
                    if(printCount>1)
                    {
                        // Starts at 1, so printCount - 1 copies are added on top of the ipc copies
                        // already printed; for example, ipc 1 and DeliveryPackagePrintCount 3 give
                        // 1 + 2 = 3 tickets on that printer.
                        for(int j1=1;j1<printCount;j1++)
                        {
                            if (pd.PrinterSettings.IsValid) pd.Print();
                        }                        
                    }
                }//end for
            }

            // The card slip is printed once per call, after all package printers, and only when
            // both po_number and zv_number are non-empty.
            if (po_number.Length > 0 && zv_number.Length > 0 )  //其它门店支付方式则不打印刷卡单
            PrintTermCredit();
        }

        /// <summary>
        /// 打印包装条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Package_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Holds the package_language that PrintPackage placed in DocumentName. A value other
            // than "0", "1" or "2" draws no product or attribute text, although spacing and the
            // printer_list collection still run.
            string document_language = ((PrintDocument)sender).DocumentName;    //包装条打印机语言
            Graphics g = e.Graphics;
            // All coordinates and widths below, including CNN.intPrintAreaWidth, are treated as
            // points.
            g.PageUnit = GraphicsUnit.Point;
            Newtonsoft.Json.Linq.JObject jvp = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(order_json);
            string rest_name = jvp["rest_name"].ToString();
            string rest_address = jvp["rest_address"].ToString();
            string rest_tel = jvp["rest_tel"].ToString();
            string order_type = jvp["order_type"].ToString();
            string todaysid = jvp["todaysid"].ToString();
            string orderid = jvp["orderid"].ToString();
            string purchased = jvp["date_purchased"].ToString();
            // These delivery fields are run through CNN.UnBase64String, while rest_name,
            // order_type and similar fields are printed as they are.
            string name = CNN.UnBase64String(jvp["delivery_name"].ToString());
            string street = CNN.UnBase64String(jvp["delivery_street"].ToString());
            string city = CNN.UnBase64String(jvp["delivery_city"].ToString());
            string postcode = CNN.UnBase64String(jvp["delivery_postcode"].ToString());
            string phone = CNN.UnBase64String(jvp["delivery_telephone"].ToString());
            string delivery_instruction = jvp["delivery_instruction"].ToString().Trim();            
            // An empty instruction is not passed to CNN.UnBase64String, and rinstruction stays
            // empty so the instruction line is skipped.
            string rinstruction= delivery_instruction.Length > 0 ? CNN.UnBase64String(delivery_instruction) : "";

            string payment_method = jvp["payment_method"].ToString();   //支付方式
            string py_number = CNN.UnBase64String(jvp["py_number"].ToString());  //交易编码
            string totals = jvp["totals"].ToString();
            string products = jvp["products"].ToString();

            //打印包装条
            float yPos = 15;
            // yintv is the fixed gap added between blocks, and the price-column offsets below
            // assume the left margin x is 0.
            float x = 0;            
            float yintv = 10f;
            string strPrint = String.Empty;

            printLine2e(g, rest_name, titleheadfont, x, ref yPos,true);
            // The address is split after its first comma into two centered lines; "12 Main St,
            // Springfield" prints "12 Main St," and "Springfield". With no comma, k1 is -1, the
            // first line is empty and the whole address prints on the second.
            int k1 = rest_address.IndexOf(",");
            yPos+=CNN.PrintLineSpace;
            strPrint = rest_address.Substring(0, k1 + 1);
            printLine2e(g, strPrint, adfont, x, ref yPos,true);
            strPrint = rest_address.Substring(k1 + 1, rest_address.Length - k1 - 1).Trim();
            printLine2e(g, strPrint, adfont, x, ref yPos,true);
            printLine2e(g, "Tel:" + rest_tel, adfont, x, ref yPos,true);
            yPos += yintv;
            printLine2e(g, purchased, cufnt, x, ref yPos,true);
            printLine2e(g, order_type + " #" + todaysid, titleheadfont, x, ref yPos,true);

            //2010.6.21增加在线标记
            if (CNN.PrintOnLineOrderTag == "1")
            {
                // With PrintOrderID "1" the tag includes the online order id, for example "(OnLine
                // Order #1234)"; otherwise only "(OnLine Order)" is printed.
                if (CNN.PrintOrderID == "1")
                {
                    strPrint = "(OnLine Order #" + orderid + ")";                    
                }else {
                    strPrint = "(OnLine Order)";
                }
                printLine2e(g, strPrint, cufnt, x, ref yPos,true);
            }

            yPos += yintv;
            // For Dine In orders, delivery_name holds the table and is printed as the table id.
            // Delivery orders print customer details only when at least one of the five fields is
            // non-blank, and other order types fall to the last branch.
            if (order_type == "Dine In")
            {
                printLine2e(g, "Table ID: " + name, cufnt, x, ref yPos, false);
            }
            else if (order_type == "Delivery" && 
                (name.Trim().Length > 0 || phone.Trim().Length > 0 || street.Trim().Length > 0 || city.Trim().Length > 0 || postcode.Trim().Length > 0))
            {
                if (name.Trim().Length > 0) printLine2e(g, name, CustInfoFont, x, ref yPos,false);
                if (phone.Trim().Length > 0) printLine2e(g, "Call Back: " + phone, CustInfoFont, x, ref yPos,false);

                if (street.Trim().Length > 0 || city.Trim().Length > 0 || postcode.Trim().Length > 0)
                {
                    // Once any address field is non-blank, street and "city,postcode" are both
                    // printed, so an empty city still prints as ",postcode".
                    printLine2e(g, street, CustInfoFont, x, ref yPos,false);
                    printLine2e(g, city + "," + postcode, CustInfoFont, x, ref yPos,false);

                }
                if (rinstruction.Length > 0)
                {
                    printLine2e(g, "(" + rinstruction + ")", CustInfoFont, x, ref yPos,false);
                    // printLine2e has already moved yPos by the line count that CNN.strLinenum
                    // reports. When the measured width still exceeds the print area, one more font
                    // height minus yintv is added for the wrapped text.
                    if (CNN.getGrapStrSize(e.Graphics, "(" + rinstruction + ")", CustInfoFont) > CNN.intPrintAreaWidth)//换行
                        yPos += CustInfoFont.Height - yintv;
                } 
            }else 
            {
                if (name.Trim().Length > 0) printLine2e(g, name, CustInfoFont, x, ref yPos, false);
                if (phone.Trim().Length > 0) printLine2e(g, "Call Back: " + phone, CustInfoFont, x, ref yPos, false);
                // Pick-up and other non-delivery orders print the address only when
                // PickUpNeedCustomerAddress is "1"; name and phone are printed whenever they are
                // non-blank.
                if (CNN.PickUpNeedCustomerAddress == "1" && (street.Trim().Length > 0 || city.Trim().Length > 0 || postcode.Trim().Length > 0))
                {
                    printLine2e(g, street, CustInfoFont, x, ref yPos, false);
                    printLine2e(g, city + "," + postcode, CustInfoFont, x, ref yPos, false);
                    e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
                }

                if (rinstruction.Length > 0)
                {
                    printLine2e(g, "(" + rinstruction + ")", CustInfoFont, x, ref yPos, false);
                    int strWidth = CNN.getGrapStrSize(e.Graphics, "(" + rinstruction + ")", CustInfoFont);
                    if (strWidth > CNN.intPrintAreaWidth)//换行
                    {                        
                        // Here the extra space grows with how many print widths the instruction
                        // spans, scaled by the font height, less the usual yintv gap.
                        yPos += strWidth / CNN.intPrintAreaWidth * CustInfoFont.Height - yintv;
                    }
                } 
            }
            e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;

            //begin 打印付款方式   

            if (CNN.HidePaymentMethod == "0")
            {
                // payment_method is only run through CNN.UnBase64String at this point, and the
                // result must equal "Credit Card" exactly for the last four digits to be printed.
                string pay_method = CNN.UnBase64String(payment_method);
                printLine2e(g, "Payment Method:" + pay_method, cufntB, x, ref yPos, false);
                // Requires more than four characters, so a five-character py_number such as
                // "12345" prints "(C C Last 4 No.:2345)".
                if (CNN.HideCreditCardLastFour == "0" && pay_method == "Credit Card" && py_number.Length > 4)
                {
                    printLine2e(g, "(C C Last 4 No.:" + py_number.Substring(py_number.Length - 4) + ")", cufntB, x, ref yPos, false);
                }                
            }
            //end

            e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;
            
            //for get kitchen's id

            printer_list = "|";
            // Each product object must contain model, printers, products_quantity, sename, scname,
            // final_price and attribs; a missing key fails at the indexer.
            Newtonsoft.Json.Linq.JArray ja=CNN.Json2JArray(products);
            for (int i = 0; i < ja.Count; i++)
            {
                string model = ja[i]["model"].ToString().Trim();
                // The printers field is a bar-separated list of printer ids such as "|1|3|"; empty
                // entries are dropped, so "|" gives no ids.
                string[] printerid = ja[i]["printers"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries); //该商品通知的打印机
                string productsquantity = ja[i]["products_quantity"].ToString();
                string ename = CNN.UnBase64String(ja[i]["sename"].ToString()).Trim();
                string cname = CNN.UnBase64String(ja[i]["scname"].ToString()).Trim();
                String product_final_price = ja[i]["final_price"].ToString();
                string attribs = ja[i]["attribs"].ToString();
                string price = "";
                // price stays empty for zero or negative amounts, so free items print no price.
                // itemPriceLine and the right-edge offset still use the raw final_price text.
                if (Convert.ToDouble(product_final_price) > 0) price = String.Format("{0:N2}", Convert.ToDouble(product_final_price));

                string itemLine = productsquantity + "x" + model + " " + ename;
                // Used only to measure whether item text and raw price fit on one row; it is never
                // printed.
                string itemPriceLine = productsquantity + "x" + model + " " + ename + product_final_price;

                if (document_language == "0")
                {
                    // If the name and price together are too wide, the item takes its own line and
                    // the price follows on the next after a small gap (yintv - 8 = 2). Otherwise
                    // the name is drawn without moving and the price is drawn on the same row.
                    if (CNN.getGrapStrSize(e.Graphics, itemPriceLine, menuFont) > CNN.intPrintAreaWidth)
                    {
                        printLine2e(g, itemLine, menuFont, x, ref yPos,false);
                        yPos += yintv - 8;
                        // The price is placed from the right edge by five points per raw character
                        // plus 15. With a width of 200 and "12.5", x is 200 - 20 - 15 = 165.
                        printLine2e(g, price, menuFont, x + CNN.intPrintAreaWidth - product_final_price.Length*5 - 15, ref yPos,false);
                    }else{
                        printLine2e(g, itemLine, menuFont, x, yPos);
                        printLine2e(g, price, menuFont, x + CNN.intPrintAreaWidth - product_final_price.Length * 5 - 15, ref yPos, false);
                        if (CNN.getGrapStrSize(e.Graphics, itemLine, menuFont) > CNN.intPrintAreaWidth) 
                            yPos += menuFont.Height - yintv; //当价格较长时会另外一行
                     }
                }
                else if (document_language == "1")
                {//1双语
                    // Language "1" prints only the second (scname) name with CmenuFont; the sename
                    // text is not used in this branch.
                    printLine2e(g, productsquantity + "x" + model + " " + cname, CmenuFont, x, yPos);                    
                    printLine2e(g, price, CmenuFont, x + CNN.intPrintAreaWidth - product_final_price.Length * 5 - 15, ref yPos,false);
                }
                else if (document_language == "2")
                {//2英文商品名称优先
                    // Language "2" prints the scname line with its price first, then the sename
                    // item line beneath it.
                    printLine2e(g, productsquantity + "x" + model + " " + cname, CmenuFont, x, yPos);
                    printLine2e(g, price, CmenuFont, CNN.intPrintAreaWidth- product_final_price.Length*5 - 15, ref yPos, false);
                    yPos += yintv - 8;
                    printLine2e(g, itemLine, menuFont, x, ref yPos,false);
                    if (CNN.getGrapStrSize(e.Graphics, itemLine, menuFont) > CNN.intPrintAreaWidth) 
                        yPos += menuFont.Height - yintv; //当价格较长时会另外一行 
                }
                //符合条件则打印该产品的属性
                if (attribs.Length > 0)
                {
                    // Each attribute row must have module, value, cname, prefix and price columns;
                    // price must convert to a double.
                    DataTable dt = CNN.Json2DataTable(attribs);
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (document_language == "0")
                        {
                            // Attributes cheaper than 0.01 are treated as free and print their
                            // text only; any other price is drawn on the same row at the right as
                            // prefix plus the amount with two decimals.
                            if (Convert.ToDouble(dr["price"]) <0.01)//打印属性名称
                            {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["value"].ToString()), menuattribFont, x + 10, ref yPos,false);
                            }else {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["value"].ToString()), menuattribFont, x + 10, yPos);
                                printLine2e(g, dr["prefix"].ToString() + String.Format("{0:N2}", Convert.ToDouble(dr["price"])), menuattribFont,
                                    CNN.intPrintAreaWidth - dr["price"].ToString().Length * 5 - 15, ref yPos, false);
                            }
                        }
                        else if (document_language == "1")
                        {//1双语
                            if (Convert.ToDouble(dr["price"]) < 0.01)//打印属性名称
                            {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, ref yPos,false);
                            }else {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, yPos);
                                    printLine2e(g, dr["prefix"].ToString() + String.Format("{0:N2}", Convert.ToDouble(dr["price"])), menuattribFont, CNN.intPrintAreaWidth - dr["price"].ToString().Length * 5 - 15, ref yPos,false);
                            }
                        }
                        else if (document_language == "2")
                        {//2英文商品名称优先
                            if (Convert.ToDouble(dr["price"]) < 0.01)//打印属性名称
                            {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, ref yPos,false);
                                // The second line is skipped when the stored cname and value
                                // strings are identical, which avoids printing the same text
                                // twice.
                                if (dr["cname"].ToString() != dr["value"].ToString()) printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["value"].ToString()), menuattribFont, x + 10, ref yPos,false);
                            }else {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, yPos);
                                printLine2e(g, dr["prefix"].ToString() + String.Format("{0:N2}", Convert.ToDouble(dr["price"])), menuattribFont, CNN.intPrintAreaWidth - dr["price"].ToString().Length * 5 - 15, ref yPos,false);
                                if (dr["cname"].ToString() != dr["value"].ToString()) printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["value"].ToString()), menuattribFont, x + 10, ref yPos,false);
                            }
                        }
                        //end//打印属性的备注
                        if(dr["value"].ToString().Length>0)
                        {
                            // Measured on the stored value string, not on the text printed above,
                            // so the extra space depends on that raw column in every language.
                            int strWidth=CNN.getGrapStrSize(e.Graphics,dr["value"].ToString(),menuattribFont);
                            if (strWidth > CNN.intPrintAreaWidth)//换行
                            {                                
                                yPos += strWidth / CNN.intPrintAreaWidth * menuattribFont.Height-yintv;
                            }
                        }
                    }
                }

                // Adds the gap between products but not after the last one, so the separator line
                // follows the final item directly.
                if (i < ja.Count - 1)//new item
                    yPos+=yintv;//thelastitemNOnewline

                if (printerid.Length > 0)
                {
                    // Each id is appended once; products routed to "|1|3|" and "|3|" leave
                    // printer_list as "|1|3|".
                    for (int j = 0; j < printerid.Length; j++)
                        if (printer_list.IndexOf("|" + printerid[j] + "|") == -1)
                            printer_list = printer_list + printerid[j] + "|";
                }

            }//end for
            //begin items summary

            e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;
            DataTable sdt = CNN.Json2DataTable(totals);
            foreach (DataRow dr in sdt.Rows)
            {
                // Any totals row whose title contains "No charge:" is left off the ticket.
                if (dr["title"].ToString().IndexOf("No charge:") == -1)
                {
                    // The "Total:" row uses the larger heading font with a 15-point right offset;
                    // other rows use cufnt and a 10-point offset.
                    if (dr["title"].ToString() == "Total:")
                    {
                        printLine2e(g, dr["title"].ToString(), titleheadfont, x, yPos);
                        printLine2e(g, String.Format("{0:N2}", Convert.ToDouble(dr["value"])),
                            titleheadfont, CNN.intPrintAreaWidth - dr["value"].ToString().Length * 5 - 15, ref yPos, false);
                    }
                    else {
                        printLine2e(g, dr["title"].ToString(), cufnt, x, yPos);
                        printLine2e(g, String.Format("{0:N2}", Convert.ToDouble(dr["value"])), cufnt, CNN.intPrintAreaWidth - dr["value"].ToString().Length * 5 - 10, ref yPos, false);
                    }
                }

            }
            //end items summary

            //打印刷卡单签名
            if (CNN.PrintSignature == "1")
            {
                // Two gaps are left before the signature line so there is room to sign.
                yPos += yintv * 2;
                strPrint = "Signature:___________________";
                printLine2e(g, strPrint, cufnt, x, ref yPos, true);
             }

            yPos+=yintv;
            printLine2e(g, " ... ... ... ", cufnt, x, ref yPos, true);
        }


        /// <summary>
        /// 打印厨房
        /// </summary>
        public void PrintKitchen()
        {
            // Kitchen printing depends on the printer_list built while a package page was drawn.
            // Because Kitchen_Page resets that list, a second call returns here until another
            // package page rebuilds it.
            if (CNN.ViewInClient == "1") return;
            if (printer_list.Length < 2 || order_json.Length == 0) return;
            // Turns "|1|3|" into "1,3" for the IN filter, for example "printer_id in (1,3)".
            string printerIDList = printer_list.Trim("|".ToCharArray());
            if (printerIDList.Length == 0) return;
            printerIDList = printerIDList.Replace("|", ",");
            DataRow[] drs = CNN.printers.Select(" printer_id  in (" + printerIDList + ")");

            for (int i = 0; i < drs.Length; i++)
            {
                PrintDocument pd = new PrintDocument();
                //指定需要使用的打印机名称，使用默认打印机则不需要这句话
                pd.PrinterSettings.PrinterName = drs[i]["printer_name"].ToString().Trim();
                // Packs id and language as "3|1" so that Kitchen_Page, which only gets the
                // document as sender, can recover both values.
                pd.DocumentName = drs[i]["printer_id"].ToString().Trim()+"|"+drs[i]["kitchen_language"].ToString().Trim();
                //申明一个打印文档的PrintPage事件。此事件在该文档进行打印时发生。
                pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(Kitchen_Page);
                if (pd.PrinterSettings.IsValid)//检查打印机名字是否有效
                    pd.Print();
            }
        }

        private void Kitchen_Page(object sender, PrintPageEventArgs e)
        {
            // An empty kitchen_language leaves only one part after the split, so the page is left
            // blank.
            String[] st = ((PrintDocument)sender).DocumentName.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (st.Length < 2) return;
            string printerid = st[0];                   //打印机ID
            string document_language = st[1];           //厨房打印机语言
            Graphics g = e.Graphics;
            g.PageUnit = GraphicsUnit.Point;
            Newtonsoft.Json.Linq.JObject jvp = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(order_json);
            string rest_name = jvp["rest_name"].ToString();
            string rest_address = jvp["rest_address"].ToString();
            string rest_tel = jvp["rest_tel"].ToString();
            string order_type = jvp["order_type"].ToString();
            string todaysid = jvp["todaysid"].ToString();
            string orderid = jvp["orderid"].ToString();
            string purchased = jvp["date_purchased"].ToString();
            string payment_method = jvp["payment_method"].ToString();   //支付方式
            string name = CNN.UnBase64String(jvp["delivery_name"].ToString());
            string street = CNN.UnBase64String(jvp["delivery_street"].ToString());
            string city = CNN.UnBase64String(jvp["delivery_city"].ToString());
            string postcode = CNN.UnBase64String(jvp["delivery_postcode"].ToString());
            string phone = CNN.UnBase64String(jvp["delivery_telephone"].ToString());
            string delivery_instruction = jvp["delivery_instruction"].ToString().Trim();            
            string rinstruction= delivery_instruction.Length > 0 ? CNN.UnBase64String(delivery_instruction) : "";
            string totals = jvp["totals"].ToString();
            string products = jvp["products"].ToString();

            float yPos = 15;
            float x = 0;
            float yintv = 10; //10	   
            string strPrint = String.Empty;//Rrint string
            
            if (CNN.KitchenPrintRestInfo == "1")
            {
                printLine2e(g, rest_name, titleheadfont, x, ref yPos,true);
                int k = rest_address.IndexOf(",");
                yPos+=CNN.PrintLineSpace;
                strPrint = rest_address.Substring(0, k + 1);
                printLine2e(g, strPrint, adfont, x, ref yPos,true);
                // Same comma split as the package ticket: text up to and including the first
                // comma, then the trimmed rest, or an empty first line when there is no comma.
                strPrint = rest_address.Substring(k + 1, rest_address.Length - k - 1).Trim();
                printLine2e(g, strPrint, adfont, x, ref yPos,true);
                printLine2e(g, "Tel:" + rest_tel, adfont, x, ref yPos,true);
                yPos += yintv;
            }

            // Only "delivery" and "pick up", compared without regard to case, get a translated
            // title; Dine In and other types keep order_type. Language "2" appends the Chinese
            // word to the English type.
            string order_title = order_type;

            if (document_language == "1")
            {//1中文
                if (order_type.ToLower() == "delivery") order_title = "外送";
                if (order_type.ToLower() == "pick up") order_title = "来取";                
            }else if (document_language == "2")
            {
                if (order_type.ToLower() == "delivery") order_title = order_type+" 外送";
                if (order_type.ToLower() == "pick up") order_title = order_type + " 来取";
            }
            // Any KitchenTitleAlign value other than "Left" centers the date, title and online
            // tag.
            if (CNN.KitchenTitleAlign == "Left")//先显示时间在显示定单标题为居左显示
            {
                printLine2e(g, purchased, cufnt, x, ref yPos, false);
                printLine2e(g, order_title + " #" + todaysid, titleheadfont, x, ref yPos, false);
                if (CNN.PrintOnLineOrderTag == "1")//2010.6.21增加在线标记
                {
                    if (CNN.PrintOrderID == "1")
                    {
                        strPrint = "(OnLine Order #" + orderid + ")";
                    }
                    else
                    {
                        strPrint = "(OnLine Order)";
                    }
                    printLine2e(g, strPrint, cufnt, x, ref yPos, false);
                }
            }
            else {
                printLine2e(g, purchased, cufnt, x, ref yPos, true);
                printLine2e(g, order_title + " #" + todaysid, titleheadfont, x, ref yPos, true);
                if (CNN.PrintOnLineOrderTag == "1")//2010.6.21增加在线标记
                {
                    if (CNN.PrintOrderID == "1")
                    {
                        strPrint = "(OnLine Order #" + orderid + ")";
                    }
                    else {
                        strPrint = "(OnLine Order)";
                    }
                    printLine2e(g, strPrint, cufnt, x, ref yPos, true);
                }
            }

            yPos += yintv;

            // Table ids are printed for Dine In orders even when KitchenPrintCustInfo is off;
            // other customer details need that setting to be "1".
            if (order_type == "Dine In")
            {
                printLine2e(g, "Table ID: " + name, cufnt, x, ref yPos,false);
            }
            else if (CNN.KitchenPrintCustInfo == "1" && order_type == "Delivery" &&
                (name.Trim().Length > 0 || phone.Trim().Length > 0 || street.Trim().Length > 0 || city.Trim().Length > 0 || postcode.Trim().Length > 0))
            {
                if (name.Trim().Length > 0) printLine2e(g, name, CustInfoFont, x, ref yPos, false);
                if (phone.Trim().Length > 0) printLine2e(g, "Call Back: " + phone, CustInfoFont, x, ref yPos, false);

                if (street.Trim().Length > 0 || city.Trim().Length > 0 || postcode.Trim().Length > 0)
                {
                    printLine2e(g, street, CustInfoFont, x, ref yPos, false);
                    printLine2e(g, city + "," + postcode, CustInfoFont, x, ref yPos, false);
                }
                if (rinstruction.Length > 0)
                {
                    printLine2e(g, "(" + rinstruction + ")", CustInfoFont, x, ref yPos, false);
                    // Delivery adds a single extra font height for a wrapped instruction, while
                    // the pick-up branch below scales the extra height by width.
                    if (CNN.getGrapStrSize(e.Graphics, "(" + rinstruction + ")", CustInfoFont) > CNN.intPrintAreaWidth)//换行
                        yPos += CustInfoFont.Height - yintv;
                }
            }
            else if (CNN.KitchenPrintCustInfo == "1")
            {
                if (name.Trim().Length > 0) printLine2e(g, name, CustInfoFont, x, ref yPos, false);
                if (phone.Trim().Length > 0) printLine2e(g, "Call Back: " + phone, CustInfoFont, x, ref yPos, false);
                if (CNN.PickUpNeedCustomerAddress == "1" && (street.Trim().Length > 0 || city.Trim().Length > 0 || postcode.Trim().Length > 0))
                {
                    printLine2e(g, street, CustInfoFont, x, ref yPos, false);
                    printLine2e(g, city + "," + postcode, CustInfoFont, x, ref yPos, false);
                }

                if (rinstruction.Length > 0)
                {
                    printLine2e(g, "(" + rinstruction + ")", CustInfoFont, x, ref yPos, false);
                    int strWidth = CNN.getGrapStrSize(e.Graphics, "(" + rinstruction + ")", CustInfoFont);
                    if (strWidth > CNN.intPrintAreaWidth)//换行
                    {                       
                        yPos += strWidth / CNN.intPrintAreaWidth * CustInfoFont.Height - yintv;
                    }
                }
            }
            
            e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;


            //for get kitchen's id
            printer_list = "|";
            Newtonsoft.Json.Linq.JArray ja=CNN.Json2JArray(products);
            // Decided for the whole order before any item is drawn: when KitchenSpecialPrice is
            // "1" and any product has attributes, including products for other printers, prices
            // are shown for every item on this ticket. KitchenPrice "1" always turns them on.
            bool printSpPrice = false;//是否打印属性价格
            for (int i = 0; i < ja.Count; i++)
            {
                string attribs = ja[i]["attribs"].ToString();
                if (CNN.KitchenSpecialPrice == "1" && attribs.Length > 0) printSpPrice = true;
            }
            if (CNN.KitchenPrice == "1") printSpPrice = true;
            for (int i = 0; i < ja.Count; i++)
            {                
                string model = ja[i]["model"].ToString().Trim();
                string[] printerid0 = ja[i]["printers"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries); //该商品通知的打印机
                                // Products not routed to this printer id are skipped. The array is
                                // cast to IList so Contains does an exact string match; "1" does
                                // not match "11".
                                if (!((IList)printerid0).Contains(printerid)) continue;
                string productsquantity = ja[i]["products_quantity"].ToString();
                string ename = CNN.UnBase64String(ja[i]["sename"].ToString()).Trim();
                string cname = CNN.UnBase64String(ja[i]["scname"].ToString()).Trim();
                String product_final_price = ja[i]["final_price"].ToString();
                string attribs = ja[i]["attribs"].ToString();

                string itemLine = productsquantity + "x" + model + " " + ename;
                string itemPriceLine = productsquantity + "x" + model + " " + ename + product_final_price;
                string price = "";                    
                if (Convert.ToDouble(product_final_price) > 0) price = String.Format("{0:N2}", Convert.ToDouble(product_final_price));
                    
                //Print order item
                if (document_language == "0")
                {
                    // Without printSpPrice only the item line is printed. With it, the layout is
                    // the same as on the package ticket: one row when the text fits, otherwise a
                    // second row for the price.
                    if (printSpPrice)
                    {
                        if (CNN.getGrapStrSize(e.Graphics, itemPriceLine, menuFont) > CNN.intPrintAreaWidth)
                        {
                            printLine2e(g, itemLine, menuFont, x, ref yPos, false);
                            yPos += yintv - 8;
                            printLine2e(g, price, menuFont, x + CNN.intPrintAreaWidth - product_final_price.Length * 5 - 15, ref yPos, false);
                        }else {
                            printLine2e(g, itemLine, menuFont, x, yPos);
                            printLine2e(g, price, menuFont, x + CNN.intPrintAreaWidth - product_final_price.Length * 5 - 15, ref yPos, false);
                        }
                    }
                    else {
                        printLine2e(g, itemLine, menuFont, x, ref yPos,false);
                    }
                    // Runs whether or not prices are shown, so item text wider than the page
                    // always gets one extra font height minus yintv.
                    if (CNN.getGrapStrSize(e.Graphics, itemLine, menuFont) > CNN.intPrintAreaWidth) 
                        yPos += menuFont.Height - yintv;//换行
                }
                else if (document_language == "1")
                {//1双语
                    if (printSpPrice)
                    {
                        printLine2e(g, productsquantity + "x" + model + " " + cname, CmenuFont, x, yPos);
                        printLine2e(g, price, CmenuFont, x + CNN.intPrintAreaWidth - product_final_price.Length * 5 - 15, ref yPos, false);
                    }
                    else {
                        printLine2e(g, productsquantity + "x" + model + " " + cname, CmenuFont, x, ref yPos, false);
                    }
                }
                else if (document_language == "2")
                {//2英文商品名称优先
                    if (printSpPrice)
                    {
                        printLine2e(g, productsquantity + "x" + model + " " + cname, CmenuFont, x, yPos);                        
                        printLine2e(g, price, CmenuFont, x + CNN.intPrintAreaWidth - product_final_price.Length * 5 - 15, ref yPos, false);
                    }
                    else
                    {
                        printLine2e(g, productsquantity + "x" + model + " " + cname, CmenuFont, x, ref yPos, false);
                    }
                    // In language "2" the sename line always follows the scname line, two points
                    // lower than the normal line spacing would place it.
                    yPos += yintv - 8;
                    printLine2e(g, itemLine, menuFont, x, ref yPos, false);
                    if (CNN.getGrapStrSize(e.Graphics, itemLine, menuFont) > CNN.intPrintAreaWidth) 
                        yPos += menuFont.Height - yintv; //当价格较长时会另外一行
                }

                //符合条件则打印该产品的属性
                if (attribs.Length > 0)
                {
                    DataTable dt = CNN.Json2DataTable(attribs);
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (document_language == "0")
                        {
                            // Kitchen tickets show an attribute price only when prices are enabled
                            // and the price is above zero; the package ticket instead uses a
                            // threshold of 0.01.
                            if (printSpPrice && Convert.ToDouble(dr["price"]) > 0)
                            {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["value"].ToString()), menuattribFont, x + 10, yPos);
                                printLine2e(g, dr["prefix"].ToString() + String.Format("{0:N2}", Convert.ToDouble(dr["price"])), menuattribFont, CNN.intPrintAreaWidth - dr["price"].ToString().Length * 5 - 15, ref yPos, false);
                            }
                            else {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["value"].ToString()), menuattribFont, x + 10, ref yPos, false);
                            }
                        }
                        else if (document_language == "1")
                        {//1双语
                            if (printSpPrice && Convert.ToDouble(dr["price"]) > 0)
                            {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, yPos);
                                printLine2e(g, dr["prefix"].ToString() + String.Format("{0:N2}", Convert.ToDouble(dr["price"])), menuattribFont, CNN.intPrintAreaWidth - dr["price"].ToString().Length * 5 - 15, ref yPos, false);
                            }
                            else {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, ref yPos, false);
                            }
                        }
                        else if (document_language == "2")
                        {//2英文商品名称优先
                            if (printSpPrice && Convert.ToDouble(dr["price"]) > 0)
                            {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, yPos);
                                printLine2e(g, dr["prefix"].ToString() + String.Format("{0:N2}",Convert.ToDouble(dr["price"])), menuattribFont, CNN.intPrintAreaWidth - dr["price"].ToString().Length * 5 - 15, ref yPos, false);
                            }
                            else {
                                printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["cname"].ToString()), menuattribFont, x + 10, ref yPos, false);
                            }
                            // The value line is printed whether or not the attribute had a price,
                            // unless the stored cname and value strings match.
                            if (dr["cname"].ToString() != dr["value"].ToString()) printLine2e(g, dr["module"].ToString() + CNN.UnBase64String(dr["value"].ToString()), menuattribFont, x + 10, ref yPos, false);
                        }
                        //end//打印属性的备注
                        if (dr["value"].ToString().Length > 0)
                        {
                            int strWidth = CNN.getGrapStrSize(e.Graphics, dr["value"].ToString(), menuattribFont);
                            if (strWidth > CNN.intPrintAreaWidth)//换行
                            {
                                yPos += strWidth / CNN.intPrintAreaWidth * menuattribFont.Height - yintv;
                            }
                        }
                    }
                }
           
                if (i < ja.Count - 1)
                    yPos += yintv;
            }
            yPos += yintv;
            printLine2e(g, " ... ... ... ", cufnt, x, ref yPos, true);
        }//endprintreceipt

        /// <summary>
        /// 打印销售报表
        /// </summary>
        /// <param name="data"></param>
        public void PrintReport(String data)
        {
            if (CNN.ViewInClient == "1") return;
            if (data.Length == 0) return;
            // Report_PrintPage reads the data from this field, so it must be stored before Print;
            // the report goes to the default printer of PrintDocument.
            dataReport = data;
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(Report_PrintPage);
            if (pd.PrinterSettings.IsValid)//检查打印机名字是否有效
                pd.Print();
        }

        private string dataReport="";
        /// <summary>
        /// 打印销售报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Report_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Expects at least two non-empty parts separated by a backtick: the header text, then
            // the rows as JSON. Extra parts are ignored.
            String[] printString = dataReport.Split("`".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string printinformation = printString[0];
            DataTable inputdt = CNN.Json2DataTable(printString[1]);
            Graphics g = e.Graphics;
            g.PageUnit = GraphicsUnit.Point;
            float yPos = 15;
            float x = 0;
            float yintv = 10;
            string strPrint = String.Empty;//Rrint string

            printLine2e(g, "Order Report", titleheadfont, x, yPos);            
            // Drawn on the same row as the title at the right, five points per character of the
            // user name from the edge.
            printLine2e(g, CNN.UserName, fnt, CNN.intPrintAreaWidth - CNN.UserName.Length*5 - 10, ref yPos,false);
            printLine2e(g, printinformation, titlefont, x, ref yPos,true);
            e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;

            //get the info
            int rowsnum = 0;
            double total_tax = 0; double total_tips = 0; double total_amount = 0; double total_subtotal = 0;
            double cash_amount = 0; double credit_amount = 0;
            double cash_tips = 0; double credit_tips = 0;
            int cash_num = 0; int credit_num = 0;
            int total_rowsnum = 0;
            double per_amount = 0;
            double per_amount_all = 0;
            double service_amount = 0;
            // The sections print in this fixed order; type[1], "Delivery", is the one whose
            // dcharge counts as the delivery charge.
            string[] type = new String[] { "Pick up", "Delivery", "Wait" ,"Dine In"};
            for (int j1 = 0; j1 < type.Length; j1++)
            {
                //filter the type.
                if (dataReport.IndexOf(CNN.ToBase64String(type[j1]))==-1) continue;
                rowsnum = 0;
                per_amount = 0; 
                strPrint = "###   List for " + type[j1];
                printLine2e(g, strPrint, fnt, x, ref yPos,false);
                strPrint = "ID#  Pay Type    Amount     Time";
                printLine2e(g, strPrint, fnt, x, ref yPos,false);
                e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
                yPos += yintv;
                foreach(DataRow dr in inputdt.Rows)
                      {
                        string order_type = CNN.UnBase64String(dr["title"].ToString());
                        // Rows are matched to the section without regard to case, so a title of
                        // "pick up" falls in the "Pick up" section.
                        if (order_type.ToLower() == type[j1].ToLower())
                        {
                            DateTime purchased_time = Convert.ToDateTime(dr["date_purchased"]);
                            string pay_type = CNN.UnBase64String(dr["payment_method"].ToString());
                            // Payment names are cut to six characters for the column, so "Credit
                            // Card" becomes "Credit" and matches the "credit" test below; every
                            // other payment name counts as cash.
                            if (pay_type.Length > 6) pay_type = pay_type.Substring(0, 6);
                            strPrint = dr["todaysid"] + "#   " + pay_type + "   " + CNN.rdm(Convert.ToDouble(dr["amount"]), 10);
                            printLine2e(g, strPrint, fnt, x, yPos);
                            strPrint = purchased_time.ToShortTimeString() + " " + purchased_time.ToString("MM/dd");
                            printLine2e(g, strPrint, fnt, CNN.intPrintAreaWidth - strPrint.Length * 5 - 10, ref yPos,false);
                            total_tax += Convert.ToDouble(dr["tax"]);
                            total_tips += Convert.ToDouble(dr["tips"]);
                            per_amount += Convert.ToDouble(dr["amount"]);
                            total_subtotal += Convert.ToDouble(dr["subtotal"]);
                            if (pay_type.ToLower() == "credit") //it's credit
                            {
                                credit_num += 1;
                                credit_amount += Convert.ToDouble(dr["amount"]);
                                credit_tips += Convert.ToDouble(dr["tips"]);
                            }
                            else //it's cash
                            {
                                cash_num += 1;
                                cash_amount += Convert.ToDouble(dr["amount"]);
                                cash_tips += Convert.ToDouble(dr["tips"]);
                            }
                            // Exact-case comparison: the dcharge of rows whose title is exactly
                            // "Delivery" goes to the delivery charge total. All other rows,
                            // including Wait and Dine In, add it to the pick-up service total.
                            if (order_type == type[1])//delievery
                            {
                                per_amount_all += Convert.ToDouble(dr["dcharge"]);
                            }
                            else
                            {
                                service_amount += Convert.ToDouble(dr["dcharge"]);
                            }
                            rowsnum += 1;
                        }

                    }
                    // The section count and amount are folded into the grand totals before the
                    // per-section footer prints them.
                    total_rowsnum += rowsnum; total_amount += per_amount;
                    e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
                    yPos += yintv;
                    string rowsnumstr = rowsnum.ToString();
                    string per_amountstr = CNN.StringFormat(per_amount, "0.00");
                    printLine2e(g, type[j1] + " Item(s):", fnt, x, yPos);
                    printLine2e(g, rowsnumstr, fnt, CNN.intPrintAreaWidth - rowsnumstr.Length * 5 - 10, ref yPos, false);
                    printLine2e(g, type[j1] + " Total:", fnt, x, yPos);
                    printLine2e(g, per_amountstr, fnt, CNN.intPrintAreaWidth - per_amountstr.Length * 5 - 10, ref yPos, false);
                    e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
                    yPos += yintv;

                }
            string total_rowsnumstr = total_rowsnum.ToString();
            string cash_numstr = cash_num.ToString().Trim();
            string cash_amountstr = CNN.StringFormat(cash_amount, "0.00");
            // The no-tip figure is amount minus tips; cash amount 100.00 with 12.00 in tips prints
            // 88.00.
            string cash_tipsstr = CNN.StringFormat(cash_amount - cash_tips, "0.00");
            string credit_numstr = credit_num.ToString().Trim();
            string credit_amountstr = CNN.StringFormat(credit_amount, "0.00");
            string credit_tipsstr = CNN.StringFormat(credit_amount - credit_tips, "0.00");
            string total_subtotalstr = CNN.StringFormat(total_subtotal, "0.00");
            string total_taxstr = CNN.StringFormat(total_tax, "0.00");
            string total_tipsstr = CNN.StringFormat(total_tips, "0.00");
            string total_amountstr = CNN.StringFormat(total_amount, "0.00");
            string per_amount_allstr = CNN.StringFormat(per_amount_all, "0.00");
            string service_amountstr = CNN.StringFormat(service_amount, "0.00");
            printLine2e(g, "Order Total Count:", fnt, x, yPos);
            printLine2e(g, total_rowsnumstr, fnt, CNN.intPrintAreaWidth - total_rowsnumstr.Length * 5 - 10, ref yPos, false);
            e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;
            printLine2e(g, "### Pay By Cash:", fnt, x, ref yPos, false);
            printLine2e(g, "Count:", fnt, x, yPos);
            printLine2e(g, cash_numstr, fnt, CNN.intPrintAreaWidth - cash_numstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "Total:", fnt, x, yPos);
            printLine2e(g, cash_amountstr, fnt, CNN.intPrintAreaWidth - cash_amountstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "Total(No Tip):", fnt, x, yPos);
            printLine2e(g, cash_tipsstr, fnt, CNN.intPrintAreaWidth - cash_tipsstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "### Pay By Credit Card:", fnt, x, ref yPos, false);
            printLine2e(g, "Count:", fnt, x, yPos);
            printLine2e(g, credit_numstr, fnt, CNN.intPrintAreaWidth - credit_numstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "Total:", fnt, x, yPos);
            printLine2e(g, credit_amountstr, fnt, CNN.intPrintAreaWidth - credit_amountstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "Total(No Tip):", fnt, x, yPos);
            printLine2e(g, credit_tipsstr, fnt, CNN.intPrintAreaWidth - credit_tipsstr.Length * 5 - 10, ref yPos, false);
            e.Graphics.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;
            printLine2e(g, "Total Subtotal:", fnt, x, yPos);
            printLine2e(g, total_subtotalstr, fnt, CNN.intPrintAreaWidth - total_subtotalstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "Total Tax:", fnt, x, yPos);
            printLine2e(g, total_taxstr, fnt, CNN.intPrintAreaWidth - total_taxstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "Total Delivery Charge:", fnt, x, yPos);
            printLine2e(g, per_amount_allstr, fnt, CNN.intPrintAreaWidth - per_amount_allstr.Length * 5 - 10, ref yPos, false);

            // The pick-up service line is omitted when that total is zero or below, while the
            // delivery charge line always prints.
            if (service_amount > 0)
            {
                printLine2e(g, "Total Pick Up Service:", fnt, x, yPos);
                printLine2e(g, service_amountstr, fnt, CNN.intPrintAreaWidth - service_amountstr.Length * 5 - 10, ref yPos, false);
            }

            printLine2e(g, "Total Tips:", fnt, x, yPos);
            printLine2e(g, total_tipsstr, fnt, CNN.intPrintAreaWidth - total_tipsstr.Length * 5 - 10, ref yPos, false);
            printLine2e(g, "Total(Inc Tips):", fnt, x, yPos);
            // The "Total(Inc Tips)" figure is the sum of row amounts over all printed sections,
            // not a sum of subtotal, tax and tips.
            printLine2e(g, total_amountstr, fnt, CNN.intPrintAreaWidth - total_amountstr.Length * 5 - 10, ref yPos, false);
            yPos += yintv;
            printLine2e(g, " ... ... ... ", cufnt, x, ref yPos,true);
        }

        /// <summary>
        /// 刷卡打印
        /// </summary>
        public void PrintTermCredit()
        {
            // Prints on the first 'Package' printer. When more than one exists, only those whose
            // print_location is also 'Package' are used, and if none match, nothing prints.
            DataRow[] drs = CNN.printers.Select("print_to_desc = 'Package'");
            if (drs.Length > 1)
            {
                drs = CNN.printers.Select("print_to_desc = 'Package' and print_location = 'Package' ");
            }
            if (drs.Length > 0)
            {
                PrintDocument pd = new PrintDocument();
                pd.PrinterSettings.PrinterName = drs[0]["printer_name"].ToString().Trim();
                pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(TermCreditPrintPage);
                if (pd.PrinterSettings.IsValid)//检查打印机名字是否有效
                    pd.Print();
            }
        }

        private void TermCreditPrintPage(object sender, PrintPageEventArgs e)
        {
            PaintTermCreditPage(e.Graphics);
            // The slip always fits on a single page, so printing stops after this call.
            e.HasMorePages = false;
        }

        /// <summary>
        /// 打印刷卡单
        /// </summary>
        /// <param name="g"></param>
        private void PaintTermCreditPage(Graphics g)
        {
            Newtonsoft.Json.Linq.JObject jvp = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(order_json);
            string order_type = jvp["order_type"].ToString();
            string todaysid = jvp["todaysid"].ToString();
            string orderid = jvp["orderid"].ToString();
            string purchased = jvp["date_purchased"].ToString();
            // user_id must convert to an integer after CNN.UnBase64String, and date_purchased must
            // parse as a date; both, with the day of the month, are passed to CNN.dcAccnoMid.
            int userid = Convert.ToInt32(CNN.UnBase64String(jvp["user_id"].ToString()).Trim());
            string py_number = CNN.UnBase64String(jvp["py_number"].ToString()).Trim();
            string ep_number = CNN.UnBase64String(jvp["ep_number"].ToString()).Trim();
            string po_number = CNN.UnBase64String(jvp["po_number"].ToString()).Trim();
            string zv_number = CNN.UnBase64String(jvp["zv_number"].ToString()).Trim();//返回码+交易参考ID
            string totals = jvp["totals"].ToString();
            DateTime otime = Convert.ToDateTime(purchased);
            int od = otime.Day;//交易日期号
            string acc = CNN.dcAccnoMid(po_number, userid, od); //精确刷卡账号

            // The "..." in py_number is replaced by the text from CNN.dcAccnoMid, and only the
            // last four characters of the result are printed below.
            string acc_numer = py_number.Replace("...", acc);
            string zipcode = "";
            string cvv = "";
            // When zv_number is longer than seven characters, the CNN.dcAccnoMid result is split
            // into its first five characters and the rest. Otherwise both stay empty and print as
            // blank fields.
            if (zv_number.Length > 7)
            {
                string zczv = CNN.dcAccnoMid(zv_number, userid, od); 
                zipcode = zczv.Substring(0, 5);//邮政编码
                cvv = zczv.Substring(5);              //持卡人3位代码
            }
            g.PageUnit = GraphicsUnit.Point;            
            float yPos = 15;
            float x = 0;
            float yintv = 10;
            string strPrint = "";
            printLine2e(g, "Terminal Credit Card  ", cufntB, x, ref yPos, true);
            
            if (CNN.PrintOnLineOrderTag == "1")//2010.6.21增加在线标记
            {
                if(CNN.PrintOrderID=="1")
                {
                    strPrint="(OnLine #"+orderid+")";
                }else{
                    strPrint="(OnLine Order)";
                }
                printLine2e(g, order_type + " #" + todaysid + " " + strPrint, cufnt, x, ref yPos, true);
            }else{
                printLine2e(g, order_type + " #" + todaysid, cufntB, x, ref yPos, true);
            }

            printLine2e(g, purchased, adfont, x, ref yPos, true);
            g.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;

            // acc_numer must have at least four characters for Substring; the first twelve digits
            // are always printed as fixed asterisks.
            strPrint = "AccNo:**** **** **** " + acc_numer.Substring(acc_numer.Length - 4);
            printLine2e(g, strPrint, titlefont, x, ref yPos, false);
            printLine2e(g, "Exp Date:" + ep_number, titlefont, x, ref yPos, false);
            printLine2e(g, "Zip Code:" + zipcode, titlefont, x, ref yPos, false);
            // Only the length of the code is shown, one asterisk per character; an empty code
            // prints nothing after the label.
            printLine2e(g, "CCV Code:" + new String('*', cvv.Length), titlefont, x, ref yPos, false);
            g.DrawLine(Pens.Black, 0, yPos + 5, CNN.intPrintAreaWidth, yPos + 5);
            yPos += yintv;

            DataTable sdt =CNN.Json2DataTable(totals); //Totals
            foreach (DataRow dr in sdt.Rows)
            {
                // Of the totals rows, only "Total:" is printed, as the amount charged with a
                // dollar sign and two decimals.
                if (dr["title"].ToString() == "Total:")
                {
                    printLine2e(g, "Credit Amount: $"+
                        String.Format("{0:N2}",Convert.ToDouble(dr["value"])),
                        titleheadfont, x, ref yPos, false);
                }
            }
            yPos += yintv;
            printLine2e(g, " ... ... ... ", cufnt, x, ref yPos, true);
        }

        /// <summary>
        /// Printertest
        /// </summary>
        /// <param name="pname"></param>
        public void TestPrint(string pname)
        {
            PrintDocument pd = new PrintDocument();
            pd.PrinterSettings.PrinterName = pname;
            pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(TestDocPrintPage);
            // Unlike the other print methods, this one does not check IsValid before Print.
            pd.Print();
        }

        private void TestDocPrintPage(object sender, PrintPageEventArgs e)
        {
            string printerName = ((PrintDocument)sender).PrinterSettings.PrinterName;
            // This local fmt hides the static field, so the alignment changes here do not affect
            // printLine2e; it is only used by the final DrawString.
            StringFormat fmt = new StringFormat(StringFormatFlags.LineLimit);            
            FontStyle fs = FontStyle.Bold;
            int printFontSize = 18;
            float x = 0f;
            float y = 50f;
            fmt.Alignment = StringAlignment.Center;
            Font f = new Font("Consolas", printFontSize, fs);
            e.Graphics.DrawString("打印测试", f, Brushes.Black, x, y);
            y += f.GetHeight(e.Graphics);
            fmt.Alignment = StringAlignment.Far;
            printFontSize = 10;
            // Each font is disposed before the variable is given a new one, and the last one is
            // disposed at the end of the handler.
            f.Dispose();
            f = new Font("Consolas", printFontSize, fs);
            e.Graphics.DrawString("打印机名:" + printerName, f, Brushes.Black, x, y);
            y += f.GetHeight(e.Graphics);
            e.Graphics.DrawString(" ", f, Brushes.Black, x, y); //空行
            y += f.GetHeight(e.Graphics);

            printFontSize = 10;
            f.Dispose();
            f = new Font("Consolas", printFontSize, fs);
            string s = "";
            // Draws a 9 by 9 multiplication table to check character alignment. Products above 9
            // get one leading space and smaller ones three, so row 3 reads "3   3   6   9 12 15 18
            // 21 24 27".
            for (int i = 1; i < 10; i++)
            {
                s = i.ToString();
                for (int j = 1; j < 10; j++)
                {
                    s = s + ((i * j > 9) ? " " : "   ") + (i * j).ToString();
                }
                e.Graphics.DrawString(s + "\r\n", f, Brushes.Black, x, y);
                y += f.GetHeight(e.Graphics);
            }
            fmt.Alignment = StringAlignment.Center;
            // Aligned against the point x, y with the local format, this adds a blank line at the
            // bottom of the test page.
            e.Graphics.DrawString(" \r\n", f, Brushes.Black, x, y, fmt);
            y += f.GetHeight(e.Graphics);
            f.Dispose();
        }
    }
}
