using Xunit;
using ZensaLix.BusinessFramework;
using ZensaLix.Models.JsonModels.System;
using ZensaLix.Models.LocalModels.BusinessFramework;

namespace WinSorting.Tests
{
	[Collection("Backend")]
	public class SettingsTests
	{
		[Fact]
		public void PortalAndPrinterSettingsAreSavedAndReadBack()
		{
			var config = BusinessFactory.GetInstance().GetAppConfigService();
			config.SavePortSettingInfos(new PortalSetitingInfo { DeviceID = "007", Address = "127.0.0.1", Port = "8081", BasePath = "/api" });
			var portal = config.GetDefaultPortalSettingInfo();
			Assert.Equal(new[] { "007", "127.0.0.1", "8081", "/api" }, new[] { portal.DeviceID, portal.Address, portal.Port, portal.BasePath });

			config.SavePrinterSettingInfo(new PrinterSettingInfo { PrinterName = "Label-1", IsPrinterOpened = true, Port = 9100 });
			var printer = config.GetPrinterSettingInfo();
			Assert.Equal("Label-1", printer.PrinterName);
			Assert.True(printer.IsPrinterOpened);
			Assert.True(config.UpdateScannerName("Scanner-2"));
			Assert.Equal("Scanner-2", config.GetScannerName());
		}

		[Fact]
		public void ConnectionCheckGetsTheBackendsAnswerToATrialLogin()
		{
			using (var backend = BackendCollection.Start())
			{
				backend.Answer("/sortApi/login/login", "{\"status\":\"0\",\"message\":\"账号不存在\"}");
				LoginResp resp;
				string message;
				Assert.False(BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>().GetJsonData(new LoginReq { name = "xxxxxxxxx", password = "xxxxxxxxx" }, out resp, out message, true));
				Assert.Equal("账号不存在", message);
			}
		}
	}
}
