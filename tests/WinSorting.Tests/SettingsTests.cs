/*
 * Round-trips settings through the services BusinessFactory hands out: portal, printer and scanner
 * name, the weighing options saved by the printer settings view model, weight unit conversion, and
 * the other-settings JSON written to the config file. It also sends a trial login to a backend.
 * The tests share the persisted configuration. The class joins the Backend collection, so xUnit
 * runs it one at a time with the other classes in that collection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using WinSorting.WPF.ViewModels;
using Xunit;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.BusinessFramework.Services;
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
		public void PrinterSettingsSaveTheChosenScalePortClickModeAndPrecision()
		{
			// The values the settings window's lists and radio buttons write into its view model.
			var vm = new PrinterSettingViewModel();
			vm.SelectedScaleType = "越秀";
			vm.SelectedClickMode = vm.ClickModeList[1];
			// Only one precision flag stays set, so the saved setting can be checked for
			// Precision2 alone.
			vm.WeightModeSetting.Precision1 = vm.WeightModeSetting.Precision3 = false;
			vm.WeightModeSetting.Precision2 = true;
			// Existing ports are unselected first so that the added COM7 is the only selected port
			// and becomes the saved ComName.
			foreach (var port in vm.SystemComList) port.IsSelected = false;
			vm.SystemComList.Add(new WeightModeSettingInfo { ComName = "COM7", IsSelected = true });
			vm.SaveWeightModeSetting();

			var saved = BusinessFactory.GetInstance().GetAppConfigService().GetWeightModeSettingInfo();
			// ClickModeList[1] is expected to be 单击取重.
			Assert.Equal(new[] { "越秀", "单击取重", "COM7" }, new[] { saved.SelectedScaleType, saved.SelectedClickMode, saved.ComName });
			Assert.True(saved.Precision2);
		}

		[Fact]
		public void ShownWeightIsInThePickedUnit()
		{
			// What TableWeightUnitChoose saves when 公斤(kg) is picked from the default units; with IsUnit0
			// the scale's 1 kg comes in as 2.00.
			var config = BusinessFactory.GetInstance().GetAppConfigService();
			var setting = config.GetWeightModeSettingInfo();
			setting.IsUnit0 = true;
			setting.WeightUnitKVs = new ObservableCollection<WeightUnitKV> { new WeightUnitKV { Unit = "公斤(kg)", Factor = 1, IsSelected = true }, new WeightUnitKV { Unit = "斤", Factor = 0.5 } };
			config.SaveWeightModeSettingInfo(setting);
			// The result pairs the weight, formatted to two decimals, with the selected unit's
			// name.
			Assert.Equal(Tuple.Create("1.00", "公斤(kg)"), AppConfigService.GetShowConvertedWeightAndUnit("2.00"));
		}

		[Fact]
		public void AccountShortcutIsInTheConfigFileARestartReads()
		{
			// The JSON AppConfigService.UpdateOtherSettingsJson hands on; OtherSettings itself can't be
			// serialized under Mono (IdName has a WPF event handler).
			string json = "{\"LoginAccounts\":[{\"UserName\":\"分拣员\",\"Account\":\"" + Guid.NewGuid().ToString("N") + "\",\"Password\":\"pw7\"}]}";
			LocalConfigService.UpdateOtherSettingsJson(json);
			// A restart reads the file afresh.
			Assert.Contains("OtherSettingsJson=" + json, File.ReadAllLines(LocalConfigService._appConfigFilePath));
		}

		[Fact]
		public void ConnectionCheckGetsTheBackendsAnswerToATrialLogin()
		{
			// The backend from BackendCollection.Start answers the login path with a string status
			// of "0". GetJsonData is expected to return false and pass the server's message out
			// unchanged.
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
