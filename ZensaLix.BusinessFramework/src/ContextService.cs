/*
 * Holds the one GlobalContext of the program and the loaders that fill it from the backend after
 * login. Each loader asks the JSON data service once and stores the answer where the screens read
 * it; a failed call is logged and leaves the stored value as it was.
 */
using System;
using ZensaLix.BusinessFramework.Models;
using ZensaLix.Models;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Commodity;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework
{
    public static class ContextService
    {
        public static GlobalContext GlobalContext { get; } = new GlobalContext();

        /// <summary>
        /// 获取MQTT配置，存入CommonSettings
        /// </summary>
        public static void GetMqttConfig()
        {
            if (Get(new MqttConfigReq(), out MqttConfigResp resp))
                CommonSettings.Instance.MqttConfig = resp.data;
        }

        /// <summary>
        /// 获取全局查询配置
        /// </summary>
        public static void GetGlobalConfig()
        {
            if (Get(new SearchConfigReq(), out SearchConfigResp resp))
                GlobalContext.GlobalConfig = resp.data;
        }

        public static void GetStorageAreaList()
        {
            if (Get(new GetStorageAreaListReq(), out GetStorageAreaListResp resp) && resp.data != null)
                GlobalContext.StorageAreaList = resp.data.list;
        }

        public static void GetStorageHouseList()
        {
            if (Get(new GetUserWarehouseReq(), out GetUserWarehouseResp resp))
                GlobalContext.StorageHouseList = resp.data;
        }

        public static void GetAllPrintTemplate()
        {
            if (Get(new GetAllPrintTemplateReq(), out GetAllPrintTemplateResp resp))
            {
                // 选中列表中与已存模板id相同的项，模板下拉框才显示已存的模板
                var stored = GlobalContext.SelectedPrintTemplate;
                GlobalContext.AllPrintTemplates = resp.data;
                if (stored != null)
                    GlobalContext.SelectedPrintTemplate = resp.data?.Find(t => t.id == stored.id) ?? stored;
            }
        }

        /// <summary>
        /// 获取打印模板，id为null时取默认模板；失败时为null
        /// </summary>
        public static PrintTemplate GetPrintTemplate(string id)
        {
            return Get(new GetPrintTemplateReq { id = id }, out GetPrintTemplateResp resp) ? Checked(resp.data?.INCLU_ITEM) : null;
        }

        /// <summary>
        /// 获取预包装（PACKAY）打印模板；失败时为null
        /// </summary>
        public static PrintTemplate GetPackagePrintTemplate()
        {
            return Get(new GetPrintTemplateReq { type = "PACKAY" }, out GetPrintTemplateResp resp) ? Checked(resp.data?.INCLU_ITEM) : null;
        }

        // A template has print data when its tpl_data holds the label items.
        private static PrintTemplate Checked(PrintTemplate template)
        {
            if (template != null)
                template.HasTemplate = !string.IsNullOrEmpty(template.tpl_data);
            return template;
        }

        public static void GetBasketList()
        {
            if (Get(new BasketListReq(), out BasketListResp resp))
                GlobalContext.BasketList = resp.data;
        }

        public static void GetSortCategoryList(GetSortCategoryListReq req)
        {
            if (Get(req, out GetSortCategoryListResp resp))
                GlobalContext.CommodityCatalogList = resp.data;
        }

        private static bool Get<TReq, TResp>(TReq req, out TResp resp) where TReq : IReqBase where TResp : IRespBase
        {
            bool success = BusinessFactory.GetInstance().GetJsonDataService<TReq, TResp>().GetJsonData(req, out resp, out string msg);
            if (!success)
                Log.Write(Log.LogType.Info, typeof(TReq).Name + "请求失败：" + msg, "ContextService");
            return success && resp != null;
        }
    }
}
