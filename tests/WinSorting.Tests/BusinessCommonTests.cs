/*
 * Tests print-label building, language storage and file download. Most tests run against a
 * TestBackend that answers fixed text per path and records each request, which the assertions then
 * read back with Last. BackendCollection.Start saves a portal setting that points the program at
 * that backend and clears the logged-in user. Each test that uses a backend disposes it at the end
 * of its using block.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZensaLix.BusinessCommon.CommonService;
using ZensaLix.BusinessCommon.DownloadService;
using ZensaLix.BusinessCommon.Language;
using ZensaLix.BusinessFramework;
using ZensaLix.HttpCommon.Language;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Utils;

namespace WinSorting.Tests
{
	/// <summary>
	/// Joining the Backend collection makes these tests run one at a time, together with
	/// BusinessFrameworkTests. Both classes rewrite the saved portal setting and
	/// ContextService.GlobalContext.
	/// </summary>
	[Collection("Backend")]
	public class BusinessCommonTests
	{
		[Fact]
		public void LabelIsFilledFromTheTemplateAndTheSortingRecord()
		{
			using (var backend = BackendCollection.Start())
			{
				// The single sorting record supplies the values that the template's fields name,
				// here commodity_name and order_commodity_code.
				backend.Answer("/sortApi/sort/printData", "{\"status\":\"1\",\"data\":[{\"sort_order_tpl_id\":\"0\",\"commodity_name\":\"白菜\",\"order_commodity_code\":\"123\"}]}");
				ContextService.GlobalContext.SelectedPrintTemplate = null;
				// A template is already in the context with HasTemplate true, so the label is
				// expected to be built from this tpl_data. No getTpl answer is set up for this
				// test.
				ContextService.GlobalContext.PrintTemplate = new PrintTemplate
				{
					id = "7",
					version = "1",
					HasTemplate = true,
					tpl_data = "[{\"field\":\"commodity_name\",\"type\":\"text\"},{\"field\":\"order_commodity_code\",\"type\":\"barcode\"},{\"field\":\"qr\",\"type\":\"qrcode\"},{\"pre\":\"cus_define\",\"title\":\"菜场\",\"type\":\"text\"}]"
				};

				var label = PrintService.GetPrintInfo("5");

				// The four template entries give three items, whose titles come out in this order.
				// The text field gives the record's commodity_name, and the barcode field gives
				// its order_commodity_code. The cus_define entry keeps its own title. The qrcode
				// entry names the field "qr", which the record lacks, and adds no item.
				Assert.Equal(new[] { "白菜", "123", "菜场" }, label.data.PrintDataList.Single().PrintItemList.Select(i => i.title));
				// The sorting record id passed to GetPrintInfo travels in the request body as
				// order_commodity_id.
				Assert.Contains("order_commodity_id=5", backend.Last("/sortApi/sort/printData").Body);
			}
		}

		[Fact]
		public void LabelFailsWhenTheBackendHasNoTemplate()
		{
			using (var backend = BackendCollection.Start())
			{
				// With both context templates null, GetPrintInfo has to ask getTpl for a template.
				// This answer has an empty tpl_data, which the test expects to end in the failure
				// message.
				backend.Answer("/sortApi/sort/getTpl", "{\"status\":\"1\",\"data\":{\"INCLU_ITEM\":{\"id\":\"1\",\"tpl_data\":\"\"}}}");
				ContextService.GlobalContext.SelectedPrintTemplate = null;
				ContextService.GlobalContext.PrintTemplate = null;
				Assert.Equal("获取打印模板失败", PrintService.GetPrintInfo("5").message);
			}
		}

		[Fact]
		public void LanguageIsStoredAndChoosesTheStrings()
		{
			// With the stored language file gone, ReadLanguage falls back to zh_CN. The path is
			// built by plain concatenation, so it relies on CURRENT_PATH ending in a separator.
			File.Delete(GlobalConstValueUtils.CURRENT_PATH + @"Config\language.lgg");
			Assert.Equal("zh_CN", LanguageService.ReadLanguage());
			LanguageService.WriteLanguage("en_US");
			Assert.Equal("en_US", LanguageService.ReadLanguage());

			// The strings follow LanguageTypeStroage.LanguageType as soon as it is set, whatever
			// the file holds. The test ends on zh_CN, the value read back when no file exists.
			LanguageTypeStroage.LanguageType = LanguageTypes.en_US;
			Assert.Equal("The server address is empty", LanguageFactory.LanguageKeys.msg_ServerAddressEmpty);
			LanguageTypeStroage.LanguageType = LanguageTypes.zh_CN;
			Assert.Equal("服务器地址为空", LanguageFactory.LanguageKeys.msg_ServerAddressEmpty);
		}

		[Fact]
		public void FileDownloadRelaysProgressAndCompletion()
		{
			using (var backend = BackendCollection.Start())
			{
				backend.Answer("/files/update.txt", "new version");
				// The file goes into a new temporary directory that does not exist yet, so the
				// test needs DownFileSync to create it.
				string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "update.txt");
				bool? result = null;
				long lastSize = 0;
				var download = new FileDownLoadService { OnComplete = (ok, text, data) => result = ok, OnProcess = (ratio, current, total) => lastSize = current };
				download.DownFileSync(backend.Url + "files/update.txt", local);

				Assert.True(result);
				// The last progress report carries the full size: 11 bytes, the length of "new
				// version".
				Assert.Equal(11, lastSize);
				Assert.Equal("new version", File.ReadAllText(local));
				Directory.Delete(Path.GetDirectoryName(local), true);
			}
		}
	}
}
