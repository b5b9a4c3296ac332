/*
 * Turns back-end sorting data into printed labels. GetPrintInfo makes sure a label template is
 * loaded into the shared ContextService.GlobalContext, then requests the item rows.
 * buildPrintDataWithTemplate writes each row's values into a template object returned by
 * ObjectUtils.Copy, using templateList as a cache of templates by id for the call.
 * Print(string...) and PrintPackage pass those filled templates to the collection overload of
 * Print, which prints one page per template with System.Drawing. Two further Print overloads print
 * a bitmap through print, page-setup and preview dialogs, and print a list of items on one 60 x 40
 * page.
 */
using ZensaLix.BusinessFramework;
using static ZensaLix.BusinessFramework.ContextService;
using ZensaLix.Models.Enums.General;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.UIResources.Controls;
using ZensaLix.UIResources.Enums;
using ZensaLix.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace ZensaLix.BusinessCommon.CommonService
{
    /// <summary>
    /// Static helpers. The state they share lives in templateList and in
    /// ContextService.GlobalContext, which holds the current templates and the printer settings.
    /// </summary>
    public static class PrintService
    {
        /// <summary>
        /// Template cache keyed by template id. GetPrintInfo clears it and seeds it with the global
        /// template on every call, and buildPrintDataWithTemplate adds each template it has to
        /// fetch. Rows that share an id therefore fetch that template once per call.
        /// </summary>
        public static Dictionary<string, PrintTemplate> templateList = new Dictionary<string, PrintTemplate>();

        /// <summary>
        /// Binding to the Windows spooler function in winspool.drv; the bool it returns is the
        /// Win32 call's success result.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "SetDefaultPrinter")]
        public static extern bool SetDefaultPrinter(string Name);   //设置默认打印机

        /// <summary>
        /// Keeps the first value stored under a key: a second add with the same key is ignored,
        /// where Dictionary.Add would throw.
        /// </summary>
        public static void AddIfNotExists(this Dictionary<string, PrintTemplate> dic, string key, PrintTemplate value)
        {
            if (dic.ContainsKey(key))
            {
                return;
            }
            dic.Add(key, value);
        }
        /// <summary>
        /// 获取打印数据
        /// </summary>
        /// <param name="commodityIDs"></param>
        /// <param name="isConst">恒重</param>
        /// <param name="isMultiple">是否批量</param>
        /// <returns></returns>
        public static GetPrintTemplateResp GetPrintInfo(string commodityIDs, string orderField = null, bool isConst = false, bool isMultiple = false, string ticketNum = null, string total_actual_amount = null, string sorting_weight_num = null)
        {
            // Failures are reported through status and message rather than as exceptions. A status
            // of GeneralYesNo.Yes marks a failure, and Print(string...) checks for it.
            var printDatas = new GetPrintTemplateResp();
            // The global template is loaded only when none is cached or the cached one has no
            // template content. A selected template with id "0", or no selection at all, asks
            // GetPrintTemplate for null.
            if (ContextService.GlobalContext.PrintTemplate == null || !ContextService.GlobalContext.PrintTemplate.HasTemplate)
            {
                if (ContextService.GlobalContext.SelectedPrintTemplate != null)
                {
                    if (ContextService.GlobalContext.SelectedPrintTemplate.id == "0")
                    {
                        ContextService.GlobalContext.PrintTemplate = ContextService.GetPrintTemplate(null);
                    }
                    else
                    {
                        ContextService.GlobalContext.PrintTemplate = ContextService.GetPrintTemplate(ContextService.GlobalContext.SelectedPrintTemplate.id);
                    }
                }
                else
                {
                    ContextService.GlobalContext.PrintTemplate = ContextService.GetPrintTemplate(null);
                }
            }
            // Checks again after the load: if the back end still gave no usable template, nothing
            // can be laid out, so the call fails here.
            if (ContextService.GlobalContext.PrintTemplate == null || !ContextService.GlobalContext.PrintTemplate.HasTemplate)
            {
                printDatas.status = GeneralYesNo.Yes.ToString("d");
                printDatas.message = "获取打印模板失败";
                return printDatas;
            }

            // The cache starts each call holding only the global template, so templates fetched by
            // earlier calls are fetched again.
            templateList.Clear();
            templateList.AddIfNotExists(ContextService.GlobalContext.PrintTemplate.id, ContextService.GlobalContext.PrintTemplate);

            JArray data = null;
            string responseString;

            //生成请求数据
            if (isConst)
            {
                // Constant-weight mode sends the ids, the sort field and the total actual amount
                // as a JSON body.
                GetManyPrintDataReq req = new GetManyPrintDataReq();
                req.order_commodity_id = commodityIDs;
                req.sort_by = orderField;
                req.total_actual_amount = total_actual_amount;
                GetManyPrintDataResp resp = new GetManyPrintDataResp();
                // When the request fails, the response's own status and message are passed back to
                // the caller.
                if (!BusinessFactory.GetInstance().GetJsonDataService<GetManyPrintDataReq, GetManyPrintDataResp>().GetJsonData(req, out resp, out responseString, true, "application/json; charset=UTF-8", 3))
                {
                    printDatas.status = resp?.status;
                    printDatas.message = resp?.message;
                    return printDatas;
                }
                // A successful call that returns no rows still fails for printing and is reported
                // as having no printable data.
                if (resp == null || resp.data == null || resp.data.Count < 1)
                {
                    printDatas.status = resp?.status;
                    printDatas.message = "无可打印数据";
                    return printDatas;
                }
                data = resp.data;
            }
            else if (isMultiple)
            {
                // Batch mode sends a form-encoded request with is_many_print set to "0".
                GetManyPrintDataReq req = new GetManyPrintDataReq();
                req.order_commodity_id = commodityIDs;
                req.sort_by = orderField;
                req.is_many_print = "0";
                GetManyPrintDataResp resp = new GetManyPrintDataResp();
                if (!BusinessFactory.GetInstance().GetJsonDataService<GetManyPrintDataReq, GetManyPrintDataResp>().GetJsonData(req, out resp, out responseString, true, "application/x-www-form-urlencoded", 3))
                {
                    printDatas.status = resp?.status;
                    printDatas.message = resp?.message;
                    return printDatas;
                }
                if (resp == null || resp.data == null || resp.data.Count < 1)
                {
                    printDatas.status = resp?.status;
                    printDatas.message = "无可打印数据";
                    return printDatas;
                }
                data = resp.data;
            }
            else
            {
                // Single mode sends a form-encoded request with is_many_print set to "1", plus the
                // ticket number and the sorting-weight count.
                GetPrintDataReq req = new GetPrintDataReq();
                req.order_commodity_id = commodityIDs;
                req.sort_by = orderField;
                req.is_many_print = "1";
                req.ticket_num = ticketNum;
                req.sorting_weight_num = sorting_weight_num;

                var resp = new GetPrintDataResp();
                var result = BusinessFactory.GetInstance().GetJsonDataService<GetPrintDataReq, GetPrintDataResp>().GetJsonData(req, out resp, out responseString, true, "application/x-www-form-urlencoded", 3);

                if (!result)
                {
                    printDatas.status = resp?.status;
                    printDatas.message = resp?.message;
                    return printDatas;
                }
                if (resp == null || resp.data == null || resp.data.Count < 1)
                {
                    printDatas.status = resp?.status;
                    printDatas.message = "无可打印数据";
                    return printDatas;
                }
                data = resp.data;
            }
            // Any exception while filling templates becomes a failed response instead of
            // propagating. This includes a template id the back end cannot resolve.
            try
            {
                printDatas.data = new GetPrintTemplate();

                List<PrintTemplate> templates = buildPrintDataWithTemplate(data);
                printDatas.data.PrintDataList.AddRange(templates);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.ERROR, ex, "", "");
                printDatas.status = GeneralYesNo.Yes.ToString("d");
                printDatas.message = "生成打印数据失败";
                return printDatas;
            }

            return printDatas;
        }
        /// <summary>
        /// Builds one filled PrintTemplate per data row, in row order. With isPrepackagePrint the
        /// template is always the global package template. Otherwise it comes from the row's
        /// sort_order_tpl_id, found in the cache or fetched from the back end. The template's
        /// tpl_data is parsed into PrintItemList, and each item's title is then set from the row
        /// field the item names.
        /// </summary>
        private static List<PrintTemplate> buildPrintDataWithTemplate(JArray datas, bool isPrepackagePrint = false)
        {
            var printTemplateList = new List<PrintTemplate>();
            foreach (JObject objData in datas)
            {
                PrintTemplate templateData = null;
                //获取打印模板ID
                string sort_order_tpl_id = (string)objData["sort_order_tpl_id"];

                // A selected template with any id other than "0" overrides the template id of
                // every row.
                if (ContextService.GlobalContext.SelectedPrintTemplate != null && ContextService.GlobalContext.SelectedPrintTemplate.id != "0")
                {
                    sort_order_tpl_id = ContextService.GlobalContext.SelectedPrintTemplate.id;
                }

                if (!isPrepackagePrint)
                {
                    //从模板中获取打印模板
                    if (string.IsNullOrEmpty(sort_order_tpl_id) || sort_order_tpl_id == "0")
                    {
                        // Rows with no template id, or with "0", use the global template that
                        // GetPrintInfo loaded.
                        templateData = ObjectUtils.Copy(ContextService.GlobalContext.PrintTemplate);
                    }
                    else
                    {
                        //先到缓存里获取，无则调用接口
                        PrintTemplate templates;
                        // On a miss, TryGetValue leaves templates null, which triggers the
                        // back-end fetch below.
                        templateList.TryGetValue(sort_order_tpl_id, out templates);
                        if (templates == null)
                        {
                            //调用接口获取打印模板
                            templates = ContextService.GetPrintTemplate(sort_order_tpl_id);
                        }

                        // Throws instead of skipping the row; GetPrintInfo catches the exception
                        // and fails the whole batch.
                        if (templates == null || !templates.HasTemplate)
                        {
                            throw new Exception("未找到打印模板，模板ID：" + sort_order_tpl_id);
                        }

                        templateList.AddIfNotExists(templates.id, templates);

                        templateData = ObjectUtils.Copy(templates);
                    }
                }
                else
                {
                    // Package labels always use the package template loaded by PrintPackage,
                    // whatever template id the row carries.
                    templateData = ObjectUtils.Copy(ContextService.GlobalContext.PrintTemplatePackage);
                }

                //更新模板中的值
                var templateDatas = new ObservableCollection<PrintTemplateData>();
                // When tpl_data is empty, the template's existing PrintItemList is used as it is.
                if (!string.IsNullOrEmpty(templateData.tpl_data))
                {
                    // Version "1" stores the item list directly. Any other version uses the newer
                    // layout, whose children are mapped below onto the same item type.
                    if (templateData.version == "1")
                    {
                        templateData.PrintItemList = JsonConvertUtils.JsonToObject<ObservableCollection<PrintTemplateData>>(templateData.tpl_data);
                    }
                    else
                    {
                        var oldDataList = new List<PrintTemplateData>();
                        NewTpl_data temData = JsonConvertUtils.JsonToObject<NewTpl_data>(templateData.tpl_data);
                        foreach (var item in temData.children)
                        {
                            var tpData = new PrintTemplateData();
                            tpData.field = item.props.dataKey;
                            tpData.type = item.type;
                            // Children with no dataKey become fixed text ("cus_define"). Their
                            // title is the child's own value rather than a row field.
                            tpData.pre = item.props.dataKey == null ? "cus_define" : null;
                            tpData.title = item.props.isShowLabel ? item.props.label : "";
                            tpData.isNewVersion = true;
                            // A single template-wide flag decides whether barcodes print their
                            // digits; "Y" hides the digits on every barcode.
                            tpData.showBarCodeNumber = temData.config.hidden_bar_code == "Y" ? false : true;
                            tpData.src = item.props.src;
                            if (tpData.pre == "cus_define")
                            {
                                tpData.title = item.props.value;
                            }
                            var style = new PrintTemplateStyle();
                            style.font_size = (float)item.style.fontSize;
                            style.font_family = item.style.fontFamily;
                            // Any weight other than "normal" maps to 600. The printer renders that
                            // bold because it tests for weight above 400.
                            style.font_weight = item.style.fontWeight == "normal" ? 400 : 600;
                            // The editor's container x, y, w and h become the item's left, top,
                            // width and height.
                            style.left = (float)item.containerProps.x;
                            style.top = (float)item.containerProps.y;
                            style.width = item.containerProps.w;
                            style.height = item.containerProps.h;
                            style.borderStyle = item.style.borderStyle;
                            tpData.style = style;
                            oldDataList.Add(tpData);
                        }
                        templateData.PrintItemList = new ObservableCollection<PrintTemplateData>(oldDataList);
                    }
                }

                foreach (PrintTemplateData item in templateData.PrintItemList)
                {
                    // newItem and item are the same object, so an assignment through either one
                    // changes the item added below.
                    var newItem = item;
                    // Items from old-version templates bound to this field never show barcode
                    // digits.
                    if (!newItem.isNewVersion && item.field == "order_commodity_code_no_text")
                    {
                        newItem.showBarCodeNumber = false;
                    }
                    // Fixed-text items keep their template title unchanged and are never filled
                    // from the row.
                    if (item.pre != null && item.pre.ToLower() == "cus_define")
                    {
                        templateDatas.Add(newItem);
                    }
                    else if (string.IsNullOrEmpty(item.type))
                    {
                        // Items without a type are plain text. The title becomes the row's value
                        // for the field, or empty when the row lacks that field.
                        item.title = objData[item.field] == null ? "" : objData[item.field].ToString();
                        templateDatas.Add(newItem);
                    }
                    else
                    {
                        switch (item.type.ToLower())
                        {
                            case "tx":
                            case "text":
                                // New-version text with a shown label prints as the label, a
                                // full-width colon, then the value; for example, label 重量 with
                                // value 3.6 gives 重量：3.6. Otherwise only the value prints.
                                if (item.isNewVersion && !string.IsNullOrEmpty(item.title))
                                {
                                    newItem.title = item.title + "：" + (objData[item.field] == null ? "" : objData[item.field].ToString());
                                }
                                else
                                {
                                    item.title = objData[item.field] == null ? "" : objData[item.field].ToString();
                                }
                                break;
                            case "barcode":
                                newItem.title = objData[item.field] == null ? "" : objData[item.field].ToString();
                                break;
                            case "qrcode":
                                newItem.title = objData[item.field] == null ? "" : objData[item.field].ToString();
                                // A QR code with no value is left out of the page entirely,
                                // because continue skips the Add.
                                if (string.IsNullOrEmpty(item.title))
                                {
                                    continue;
                                }
                                break;
                            // Other types, such as line and image, keep their template values.
                            default:
                                break;
                        }

                        templateDatas.Add(newItem);
                    }
                }

                // The list is replaced so that the printed page holds only the items kept above,
                // still in template order.
                templateData.PrintItemList = templateDatas;

                printTemplateList.Add(templateData);

            }

            return printTemplateList;
        }

        /// <summary>
        /// 打印
        /// </summary>
        public static GetPrintTemplateResp Print(string commodityIDs, bool isPrintManually = false, string orderField = null, string ticketNum = null, string sorting_weight_num = null)
        {
            //关闭打印小票
            if (ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket && !isPrintManually)
                return null;
            // Always uses single mode, since isConst and isMultiple are passed as false.
            GetPrintTemplateResp printDatas = GetPrintInfo(commodityIDs, orderField, false, false, ticketNum, null, sorting_weight_num);
            if (printDatas == null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    AiPopupMsgBox.Show("获取打印数据失败", "提示", MessageImage.Warn);
                });
            }
            // On a failure status, the message is shown on the UI thread and the method returns
            // without printing.
            if (printDatas.status == GeneralYesNo.Yes.ToString("d"))
            {
                DispatcherUtils.Invoke(() =>
                {
                    AiPopupMsgBox.Show(printDatas.message, "提示", MessageImage.Warn);
                });
                return printDatas;
            }

            // Prints every filled template, one page each.
            Print(printDatas.data.PrintDataList);
            return printDatas;
        }

        /// <summary>
        /// Fetches the package label rows for a log entry and prints them with the package
        /// template. Errors are reported to the user on the UI thread, and a failed request returns
        /// early.
        /// </summary>
        public static void PrintPackage(string log_id, string package_num, string num, string commodity_id)
        {
            var printDatas = new GetPrintTemplateResp();
            // The package template is loaded once; later calls reuse it from GlobalContext.
            if (ContextService.GlobalContext.PrintTemplatePackage == null || !ContextService.GlobalContext.PrintTemplatePackage.HasTemplate)
            {
                ContextService.GlobalContext.PrintTemplatePackage = ContextService.GetPackagePrintTemplate();
            }

            GetPackagePrintDataReq req = new GetPackagePrintDataReq();
            req.log_id = log_id;
            req.package_num = package_num;
            req.num = num;
            req.commodity_id = commodity_id;
            var resp = new GetPackagePrintDataResp();
            if (!BusinessFactory.GetInstance().GetJsonDataService<GetPackagePrintDataReq, GetPackagePrintDataResp>().GetJsonData(req, out resp, out string responseString, true, "application/json; charset=UTF-8", 0))
            {
                printDatas.status = resp?.status;
                printDatas.message = resp?.message;
                DispatcherUtils.Invoke(() =>
                {
                    AiPopupMsgBox.Show("获取打印数据失败", "提示", MessageImage.Warn);
                });
                return;
            }
            try
            {
                printDatas.data = new GetPrintTemplate();

                // Passing true selects the package template for every row.
                List<PrintTemplate> templates = buildPrintDataWithTemplate(resp.data, true);
                printDatas.data.PrintDataList.AddRange(templates);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.ERROR, ex, "", "");
                DispatcherUtils.Invoke(() =>
                {
                    AiPopupMsgBox.Show("获取打印数据失败", "提示", MessageImage.Warn);
                });
            }

            Print(printDatas.data.PrintDataList);
        }

        /// <summary>
        /// 打印，优化打印速度
        /// </summary>
        public static void Print(ObservableCollection<PrintTemplate> PrintDataList, bool isPrintManually = false)
        {
            //关闭打印小票
            if (ContextService.GlobalContext.PrinterSeting.DisablePrinterTicket && !isPrintManually)
                return;
            // Nothing prints when the printer is marked as not opened, or when the list is null or
            // empty.
            if (!ContextService.GlobalContext.PrinterSeting.IsPrinterOpened || PrintDataList == null || PrintDataList.Count < 1)
                return;
            int printIndex = 0;
            // Paper size comes from the first template only, and every page of the job uses it.
            PrintTemplate print_data = PrintDataList.First();//生鲜CD只有一个模板
            // StandardPrintController prints without the status dialog that PrintDocument shows by
            // default.
            PrintController printController = new StandardPrintController();
            PrintDocument printDoc = new PrintDocument();
            printDoc.PrintController = printController;
            printDoc.DocumentName = "商品分拣";

            // This is the paper name the printer may list for this size, for example "60 x 40".
            string sizeString1 = print_data.page_width.ToString() + " x " + print_data.page_height.ToString();
            PaperSize ps = null;
            foreach (PaperSize s in printDoc.PrinterSettings.PaperSizes)
            {
                // A driver size matches when its width and height equal the template's size cast
                // to int, or when its name equals that string. The first match wins.
                if ((s.Width == (int)print_data.page_width && s.Height == (int)print_data.page_height) || s.PaperName.Equals(sizeString1))
                {
                    ps = s;
                    break;
                }
            }
            // When nothing matches, the template size is treated as millimetres and converted to
            // hundredths of an inch, the unit PaperSize uses. For example, 60 x 40 becomes 236 x
            // 157 (60*100/25.4 = 236.2 and 40*100/25.4 = 157.5, both truncated).
            if (ps == null)
            {
                //单位不一致，
                int widthhundredthsOfInch = (int)((print_data.page_width * 100) / 25.4f);
                int heighthundredthsOfInch = (int)((print_data.page_height * 100) / 25.4f);
                ps = new PaperSize(sizeString1, widthhundredthsOfInch, heighthundredthsOfInch);
                ps.RawKind = 150;
            }
            printDoc.DefaultPageSettings.PaperSize = ps;
            //有些标签无须切纸
            Margins margins = new Margins(0, 0, 0, 0);
            printDoc.DefaultPageSettings.Margins = margins;

            printDoc.BeginPrint += (sender, e) =>
            {
            };
            // a. 作用：指定数据以及如何打印数据
            // b. 使用方式：Graphics gh = new Graphics(文本和图像所绘制到的屏幕图面);
            printDoc.PrintPage += (sender, e) =>
            {
                // PrintPage runs once per page, and the captured printIndex picks the template for
                // that page. Any exception is logged and shown. Because HasMorePages is set only
                // at the end of the try, a failing page also ends the job.
                try
                {
                    Graphics g = e.Graphics;
                    Brush brush = new SolidBrush(Color.Black);

                    // Draws an optional frame, 3 units wide, around the visible area, shifted by
                    // the printer offsets.
                    if (BusinessFactory.GetInstance().GetAppConfigService().GetPrintSettingInfo().DrawBorder)
                    {
                        var bounds = e.Graphics.VisibleClipBounds;
                        Pen blackPen = new Pen(Brushes.Black, 3);
                        g.DrawRectangle(blackPen, ContextService.GlobalContext.PrinterSeting.OffsetX + bounds.X, ContextService.GlobalContext.PrinterSeting.OffsetY + bounds.Y, bounds.Width - 3, bounds.Height - 3);
                    }

                    // Page numbers count from 1 and print in the top-left corner. They appear only
                    // when the job has more than one template and the setting is on.
                    if (PrintDataList.Count > 1 && BusinessFactory.GetInstance().GetAppConfigService().GetPrintSettingInfo().PrintPageNo)
                    {
                        g.DrawString((printIndex + 1).ToString(), new Font("SimSun-ExtB", 20, FontStyle.Bold), brush, new PointF(0, 0));
                    }

                    //解析模块JSON

                    PrintTemplate templates = PrintDataList[printIndex++];

                    float spaceDif = 0; //打印文本后，确定该文本实际占空间并重新调整后续文本的Top位置

                    #region 将文本按点的顺序排列
                    // Items are serialized and deserialized, so the unit edits below act on the
                    // deserialized objects. They are then ordered top to bottom, and items with
                    // equal top sort by type string in descending order.
                    var templateData = JsonConvertUtils.JsonToObject<List<PrintTemplateData>>(JsonConvertUtils.ObjToJson(templates.PrintItemList.ToList()))
                                        .OrderBy(p => p.style.top).ThenByDescending(p => p.type);

                    // Marks jin data: a unit item whose title ends in 斤 but not in 公斤.
                    bool isKlData = templateData.Any(p => p.field == "unit" && p.title.EndsWith("斤") && !p.title.EndsWith("公斤"));
                    #endregion

                    foreach (PrintTemplateData item in templateData)
                    {
                        // Items with empty titles are skipped, except lines and images, which draw
                        // without text.
                        if (string.IsNullOrEmpty(item.title))
                        {
                            if (item.type?.ToLower() != "line")
                            {
                                if (item.type?.ToLower() != "image")
                                {
                                    continue;
                                }
                            }
                        }
                        // With unit way "1" and jin data, the label prints kilograms: the unit
                        // text becomes 公斤, and numbers in the amount are replaced by half of the
                        // first one. For example, 3.6 becomes 1.80. A title with no number is left
                        // unchanged.
                        if (print_data.print_unit_way == "1")
                        {//克替换斤后的单位转换关系
                            if (item.field == "unit" && isKlData)
                            {
                                //替换斤后 文本输出公斤
                                item.title = item.title.Replace("斤", "公斤");
                            }
                            //重量减半
                            if (item.field == "actual_amount" && isKlData)
                            {
                                //提取数字并重新计算数值
                                Regex rx = new Regex(@"\d+\.?\d*");
                                decimal.TryParse(rx.Match(item.title).Value, out decimal tvalue);
                                item.title = rx.Replace(item.title, (tvalue / 2).ToString("f2"));
                            }
                        }
                        // Template coordinates shift by the configured printer offsets and by
                        // spaceDif, the extra height that wrapped text above has taken.
                        float left = item.style.left + ContextService.GlobalContext.PrinterSeting.OffsetX;
                        float top = item.style.top + ContextService.GlobalContext.PrinterSeting.OffsetY + spaceDif;
                        PointF printPointF = new PointF(left, top);

                        if (item.type == null || item.type.ToLower() == "tx" || item.type.ToLower() == "text")
                        {
                            // The width left for text runs from its left edge to the paper width,
                            // less the configured side margin.
                            float maxWidth = ps.Width - left - ContextService.GlobalContext.PrinterSeting.MarginX;//制签机反方向左右留白
                            // Font size is in pixels, and weights above 400 are drawn bold.
                            Font font = new Font(item.style.font_family, item.style.font_size, (item.style.font_weight > 400) ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                            SizeF textSize = g.MeasureString(item.title, font); //文本占用空间
                            // Text wider than maxWidth draws into a rectangle so that it wraps.
                            // For example, a measured width of 250 against a maxWidth of 100 gives
                            // 3 lines: 20-high text gets a 60-high rectangle, and spaceDif grows
                            // by 40 to push later items down.
                            if ((int)textSize.Width > maxWidth)
                            {//文本宽度超出可输出长度，重新调整文本区域
                                int lines = GetPrintMaxLines(g, item.title, font, maxWidth);

                                RectangleF printRect = new RectangleF(printPointF, new SizeF(
                                    maxWidth, (int)textSize.Height * lines));
                                //自动换行
                                g.DrawString(item.title, font, brush, printRect);

                                spaceDif += ((int)textSize.Height * (lines - 1));
                            }
                            else
                            {
                                // Text that fits is drawn on one line at its point.
                                g.DrawString(item.title, font, brush, printPointF);
                            }
                            font.Dispose();
                        }
                        else
                        {
                            Image imageContent = null;
                            if (item.type.ToLower() == "barcode")
                            {
                                // The barcode is rendered at the item's width and height and drawn
                                // at its point without scaling. Its digits show only when
                                // showBarCodeNumber is true.
                                imageContent = ImageUtils.CreateBarcodeImage(item.title, (int)item.style.width, (int)item.style.height, item.showBarCodeNumber ?? false);
                                if (imageContent != null)
                                {
                                    //write image
                                    g.DrawImage(imageContent, printPointF);
                                    imageContent.Dispose();
                                }
                            }
                            else if (item.type.ToLower() == "qrcode")
                            {
                                // The QR image is scaled into the rectangle given by the item's
                                // width and height.
                                imageContent = ImageUtils.CreateQRCode(item.title);
                                if (imageContent != null)
                                {
                                    //write image
                                    g.DrawImage(imageContent, new Rectangle((int)left, (int)top, (int)item.style.width, (int)item.style.height), new Rectangle(0, 0, imageContent.Width, imageContent.Height), GraphicsUnit.Pixel);
                                    imageContent.Dispose();
                                }
                            }
                            else if (item.type.ToLower() == "line")
                            {
                                //直线
                                Pen penLine = new Pen(new SolidBrush(System.Drawing.Color.Black));
                                // Draws a horizontal line of the item's width. A borderStyle of
                                // "dashed" gives a dashed pen; anything else gives a solid one.
                                penLine.DashStyle = item.style.borderStyle == "dashed" ? DashStyle.Dash : DashStyle.Solid;
                                g.DrawLine(penLine, left, top, left + (float)item.style.width, top);
                            }
                            else if (item.type.ToLower() == "image" && !string.IsNullOrEmpty(item.src))
                            {
                                //图片
                                Bitmap bitmap1 = new Bitmap(new System.IO.MemoryStream(Convert.FromBase64String(item.src.Replace("data:image/jpeg;base64,", ""))));
                                // The image decoded from base64, with any JPEG data-URI prefix
                                // removed, is turned to grayscale and scaled into the item's
                                // rectangle.
                                bitmap1 = ImageUtils.MakeGrayscale3(bitmap1);
                                g.DrawImage(bitmap1, new Rectangle((int)left, (int)top, (int)item.style.width, (int)item.style.height), new Rectangle(0, 0, bitmap1.Width, bitmap1.Height), GraphicsUnit.Pixel);
                                bitmap1.Dispose();
                            }
                        }
                    }

                    // Asks for another page while templates remain. For example, with 3 templates,
                    // pages 1 and 2 set this flag and page 3 ends the job.
                    if (printIndex < PrintDataList.Count)
                    {
                        //打印当前页，且还有下一页打印则传递一个Print事件
                        e.HasMorePages = true;
                    }
                    brush.Dispose();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.ERROR, ex, "", "");
                    MessageBox.Show(ex.Message);
                }
            };
            printDoc.EndPrint += (sender, e) =>
            {
            };
            // Print runs the handlers above on this thread and returns after the last page.
            printDoc.Print();
        }

        /// <summary>
        /// 计算换行
        /// </summary>
        /// <param name="g"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="rectWidth"></param>
        /// <returns></returns>
        private static int GetPrintMaxLines(Graphics g, string text, Font font, float rectWidth)
        {
            // Lines needed are the measured width, truncated to an int, divided by the rectangle
            // width and rounded up; 250 / 100 gives 3. Word breaks are not taken into account.
            var maxLines = (int)Math.Ceiling((int)g.MeasureString(text, font).Width / (float)rectWidth);

            return maxLines;
        }

        /// <summary>
        /// 打印图片_零售
        /// </summary>
        /// <param name="bmp"></param>
        public static void Print(Bitmap bmp)
        {
            // Prints a bitmap scaled to fit the page margins, after the user confirms the print,
            // page-setup and preview dialogs.
            PrintDocument printDoc = new PrintDocument();
            printDoc.DocumentName = "商品分拣";
            //添加自定义纸张类型,个格式为：(名称,宽,高)（单位：1/100英寸）  
            PaperSize ps = new PaperSize("Your Paper Name", 60, 40);
            ps.RawKind = 150;
            printDoc.DefaultPageSettings.PaperSize = ps;
            printDoc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);//设置页边距 
            //当打印机第一次打印时被调用，在此可以执行打印文档的初始化操作等
            printDoc.BeginPrint += (sender, e) =>
            {
            };
            // a. 作用：指定数据以及如何打印数据
            // b. 使用方式：Graphics gh = new Graphics(文本和图像所绘制到的屏幕图面);
            printDoc.PrintPage += (sender, e) =>
            {
                #region 等比输出小票
                // Fits the bitmap inside the margin bounds while keeping its aspect ratio. If the
                // bitmap is relatively wider, the height shrinks; otherwise the width does. For
                // example, a 400 x 200 bitmap in 100 x 100 bounds draws at 100 x 50 from the
                // margin's top-left corner.
                Rectangle rectangle = e.MarginBounds;
                if ((double)bmp.Width / (double)bmp.Height > (double)rectangle.Width / (double)rectangle.Height) // 宽度比大  
                {
                    rectangle.Height = (int)((double)bmp.Height / (double)bmp.Width * rectangle.Width);
                }
                else
                {
                    rectangle.Width = (int)((double)bmp.Width / (double)bmp.Height * rectangle.Height);
                }
                #endregion

                // 输出小票
                e.Graphics.DrawImage(bmp, rectangle);
            };

            //这是在打印文档的最后一页执行的方法，在这里可以做释放资源之类的操作。
            printDoc.EndPrint += (sender, e) =>
            {
            };

            PrintDialog dia = new System.Windows.Forms.PrintDialog();
            dia.Document = printDoc;
            // Cancelling any of the three dialogs ends without printing; only OK from the preview
            // prints.
            if (System.Windows.Forms.DialogResult.OK != dia.ShowDialog())
            {
                return;
            }

            // Page setup edits the same document, so its choices apply to the preview and to the
            // print.
            PageSetupDialog aa = new PageSetupDialog();
            aa.Document = printDoc;
            if (System.Windows.Forms.DialogResult.OK != aa.ShowDialog())
            {
                return;
            }

            PrintPreviewDialog setup = new PrintPreviewDialog();
            setup.Document = printDoc;
            if (System.Windows.Forms.DialogResult.OK == setup.ShowDialog())
            {
                printDoc.Print();
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        public static void Print(List<PrintTemplateData> printTemplateDatas)
        {
            // Prints a list of items on one page. Unlike the template overload, it ignores the
            // ticket-disable setting, never wraps text, never adds pages, and draws only text,
            // barcodes and QR codes.
            if (!ContextService.GlobalContext.PrinterSeting.IsPrinterOpened)
                return;

            PrintController printController = new StandardPrintController();
            PrintDocument printDoc = new PrintDocument();
            printDoc.PrintController = printController;
            printDoc.DocumentName = "商品分拣";

            string sizeString1 = "60 x 40";
            PaperSize ps = null;
            foreach (PaperSize s in printDoc.PrinterSettings.PaperSizes)
            {
                if ((s.Width == (int)60 && s.Height == (int)40) || s.PaperName.Equals(sizeString1))
                {
                    ps = s;
                    break;
                }
            }

            // 236 x 157 hundredths of an inch is what the millimetre conversion in the template
            // overload gives for 60 x 40.
            if (ps == null)
            {
                //单位不一致，
                int widthhundredthsOfInch = 236;
                int heighthundredthsOfInch = 157;
                ps = new PaperSize(sizeString1, widthhundredthsOfInch, heighthundredthsOfInch);
                ps.RawKind = 150;
            }
            printDoc.DefaultPageSettings.PaperSize = ps;
            //有些标签无须切纸
            Margins margins = new Margins(0, 0, 0, 0);
            printDoc.DefaultPageSettings.Margins = margins;

            printDoc.BeginPrint += (sender, e) =>
            {
            };
            // a. 作用：指定数据以及如何打印数据
            // b. 使用方式：Graphics gh = new Graphics(文本和图像所绘制到的屏幕图面);
            printDoc.PrintPage += (sender, e) =>
            {
                try
                {
                    Graphics g = e.Graphics;
                    Brush brush = new SolidBrush(Color.Black);

                    foreach (PrintTemplateData data in printTemplateDatas)
                    {
                        // Every item with an empty title is skipped, with no exception for lines
                        // or images.
                        if (string.IsNullOrEmpty(data.title))
                        {
                            continue;
                        }

                        float left = data.style.left + ContextService.GlobalContext.PrinterSeting.OffsetX;
                        float top = data.style.top + ContextService.GlobalContext.PrinterSeting.OffsetY;
                        PointF printPointF = new PointF(left, top);

                        // Only a null type or "tx" counts as text here; items typed "text" are not
                        // drawn.
                        if (data.type == null || data.type.ToLower() == "tx")
                        {
                            // The font always uses regular weight; the weight in the item's style
                            // is not read.
                            Font font = new Font(data.style.font_family, data.style.font_size, GraphicsUnit.Pixel);
                            g.DrawString(data.title, font, brush, printPointF);

                            continue;
                        }
                        else
                        {
                            Image imageContent = null;
                            if (data.type.ToLower() == "barcode")
                            {
                                // Barcode digits always show here.
                                imageContent = ImageUtils.CreateBarcodeImage(data.title, (int)data.style.width, (int)data.style.height, true);
                                if (imageContent != null)
                                {
                                    //write image
                                    g.DrawImage(imageContent, printPointF);
                                    imageContent.Dispose();
                                }
                            }
                            else if (data.type.ToLower() == "qrcode")
                            {
                                imageContent = ImageUtils.CreateQRCode(data.title);
                                if (imageContent != null)
                                {
                                    //write image
                                    g.DrawImage(imageContent, new Rectangle((int)left, (int)top, (int)data.style.width, (int)data.style.height), new Rectangle(0, 0, imageContent.Width, imageContent.Height), GraphicsUnit.Pixel);
                                    imageContent.Dispose();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only logged; no message is shown, and the page prints whatever
                    // was drawn before the failure.
                    Log.Write(Log.LogType.ERROR, ex, "", "");
                }
            };

            //这是在打印文档的最后一页执行的方法，在这里可以做释放资源之类的操作。
            printDoc.EndPrint += (sender, e) =>
            {

            };

            printDoc.Print();
        }

    }
}
