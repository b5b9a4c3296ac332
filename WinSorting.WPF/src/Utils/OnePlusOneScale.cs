/*
 * Wraps the native scale SDK: constructing an instance registers a callback with the DLL, Open
 * connects using the port and baud rate held by the instance and switches the SDK to auto mode,
 * and readings then arrive through OnOPBoxCallBack, which raises WeightChanged with one field cut
 * from the SDK's text. Zero, Tare, ClearTare and Close forward to the matching native calls
 * without checking their return codes. GetInstance builds one shared instance from the configured
 * port name, so callers normally subscribe to WeightChanged and then call Open.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WinSorting.WPF.Utils
{
    public class OnePlusOneScale
    {
        
        public delegate void OnCallBack(String sResult,int sResultLength);
        const string dllname = "ScalesSDK.dll";

        /// <summary>
        /// Static so the delegate handed to native code stays referenced for as long as the DLL may
        /// call it; each new instance overwrites it with its own handler.
        /// </summary>
        public static OnCallBack OnOPOModule;

        private string com;
        private string baudRate;

        [DllImport(dllname, EntryPoint = "OPO_SetModuleCallBack")]
        public static extern int OPO_SetModuleCallBack(OnCallBack OnOPOMoudle);

        [DllImport(dllname, EntryPoint = "OPO_SetAutoMode")]
        public static extern int OPO_SetAutoMode();

        [DllImport(dllname, EntryPoint = "OPO_Open")]
        public static extern int OPO_Open(string sConnect);

        [DllImport(dllname, EntryPoint = "OPO_Close")]
        public static extern int OPO_Close();

        [DllImport(dllname, EntryPoint = "OPO_GetResult")]
        public static extern int OPO_GetResult(StringBuilder sWeight);

        [DllImport(dllname, EntryPoint = "OPO_AngleGetResult")]
        public static extern int OPO_AngleGetResult(StringBuilder sWeight);

        [DllImport(dllname, EntryPoint = "OPO_SendFre")]
        public static extern int OPO_SendFre(int Value);

        [DllImport(dllname, EntryPoint = "OPO_Zero")]
        public static extern int OPO_Zero();

        [DllImport(dllname, EntryPoint = "OPO_Tare")]
        public static extern int OPO_Tare();

        [DllImport(dllname, EntryPoint = "OPO_ExitTare")]
        public static extern int OPO_ExitTare();

        [DllImport(dllname, EntryPoint = "OPO_PreTare")]
        public static extern int OPO_PreTare(int Value);

        [DllImport(dllname, EntryPoint = "OPO_SetUnit")]
        public static extern int OPO_SetUnit(int Value);

        public event Action<string> WeightChanged;

        public OnePlusOneScale(string com,string baudRate)
        {
           // The callback is registered before Open, so readings are routed from the first one the
           // SDK sends.
           OnOPOModule = new OnCallBack(OnOPBoxCallBack);
           OPO_SetModuleCallBack(OnOPOModule);
            this.com=com;
            this.baudRate=baudRate;
        }
        private static OnePlusOneScale onePlusOneScale;
        public static OnePlusOneScale GetInstance()
        {
            if(onePlusOneScale==null)
            {
                // Lazily creates the shared instance on first call, taking the port name from the
                // weight-mode settings and fixing the baud rate at 115200.
                onePlusOneScale=new OnePlusOneScale(ZensaLix.BusinessFramework.BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo().ComName,"115200");
            }
            return onePlusOneScale;
        }

        public void OnOPBoxCallBack(String sCallBack,int sCallBackLength)
        {
            string code="0";
            // The weight is the fifth comma-separated field, e.g. "a,b,c,d,1.250" gives "1.250"; a
            // null or shorter string throws inside the try and the event gets "0".
            try{ code=sCallBack.Split(',')[4];}catch{ }
           
            if(WeightChanged!=null)
            {
                WeightChanged(code);
            }
          
        }

        public void Zero()
        {
           OPO_Zero();
        }

        public  void Tare()
        {
            OPO_Tare();
        }

        public  void ClearTare()
        {
           OPO_ExitTare();
        }

        public void Open()
        {
           // The connect string is port and baud joined by a colon, e.g. "COM3:115200"; auto mode
           // is only set when OPO_Open returns nonzero.
           int openCon=OPO_Open(com+":" +baudRate);
            ///连接成功
            if(openCon!=0)
            {
               OPO_SetAutoMode();
            }
        }

        public void Close()
        {
            OPO_Close();
        }

  }
}
