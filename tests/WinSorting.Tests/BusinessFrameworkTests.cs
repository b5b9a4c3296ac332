/*
 * Tests the generic JSON request service, how the session from a login reaches later requests,
 * basket loading, search-request fields taken from the global context, config storage and zip
 * extraction. GetJsonData returns true with the answer and its message when the backend answers
 * with status "1". It returns false otherwise. Request fields travel in the query of a GET, or in
 * the body when the form content type is passed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;
using ZensaLix.BusinessFramework;
using ZensaLix.BusinessFramework.BaseBusiness;
using ZensaLix.Models.JsonModels.Print;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.JsonModels.Sort;
using ZensaLix.Models.JsonModels.System;

namespace WinSorting.Tests
{
	/// <summary>
	/// This class shares the Backend collection with BusinessCommonTests, so neither runs in
	/// parallel with the other while both rewrite the portal setting and the global context.
	/// </summary>
	[Collection("Backend")]
	public class BusinessFrameworkTests
	{
		[Fact]
		public void LoginSendsNameAndPasswordAndGetsTheToken()
		{
			using (var backend = BackendCollection.Start())
			{
				backend.Answer("/sortApi/login/login", "{\"status\":\"1\",\"message\":\"欢迎\",\"data\":{\"sid\":\"S1\",\"token\":\"T1\",\"user_name\":\"admin\"}}");
				LoginResp resp;
				string msg;
				// The password holds a space, so the test can check how query values are encoded.
				bool ok = BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>().GetJsonData(new LoginReq { name = "admin", password = "p w" }, out resp, out msg);

				Assert.True(ok);
				Assert.Equal("T1", resp.data.token);
				Assert.Equal("欢迎", msg);
				var sent = backend.Last("/sortApi/login/login");
				// Without a content type, the request goes out as a GET.
				Assert.Equal("GET", sent.Method);
				Assert.Contains("name=admin", sent.Query);
				// The space is sent percent-encoded as %20, not as a plus sign.
				Assert.Contains("password=p%20w", sent.Query);
			}
		}

		[Fact]
		public void RequestsAfterTheLoginCarryTheSession()
		{
			using (var backend = BackendCollection.Start())
			{
				backend.Answer("/sortApi/login/login", "{\"status\":\"1\",\"message\":\"\",\"data\":{\"sid\":\"S1\",\"token\":\"T1\",\"user_name\":\"admin\"}}");
				backend.Answer("/sortApi/sort/BasketList", "{\"status\":\"1\",\"data\":[]}");
				LoginResp resp;
				string msg;
				Assert.True(BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>().GetJsonData(new LoginReq { name = "admin", password = "pw" }, out resp, out msg));
				// What LoginViewModel.ExcuteLogin does with a successful answer.
				resp.HasLogin = true;
				// Storing the answer as the current login user is what later requests take their
				// session from.
				ContextService.GlobalContext.CurrentLoginUser = resp;
				ContextService.GetBasketList();

				var sent = backend.Last("/sortApi/sort/BasketList");
				// The login's sid and token both go into the query of later requests.
				Assert.Contains("sid=S1", sent.Query);
				Assert.Contains("token=T1", sent.Query);
				// The sid is also sent in the X-Client-UserId and user-code headers.
				Assert.Equal("S1", sent.Headers["X-Client-UserId"]);
				Assert.Equal("S1", sent.Headers["user-code"]);
				// The session is cleared so that tests which never call Start do not inherit it.
				ContextService.GlobalContext.CurrentLoginUser = null;
			}
		}

		[Fact]
		public void RefusedOrUnreachableBackendGivesFalseWithTheMessage()
		{
			using (var backend = BackendCollection.Start())
			{
				backend.Answer("/sortApi/login/login", "{\"status\":\"0\",\"message\":\"密码错误\"}");
				LoginResp resp;
				string msg;
				// Status "0" gives false, and msg still receives the backend's own message.
				Assert.False(BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>().GetJsonData(new LoginReq { name = "admin", password = "x" }, out resp, out msg));
				Assert.Equal("密码错误", msg);
				// An empty answer body is also expected to give false.
				backend.Answer("/sortApi/login/login", "");
				Assert.False(BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>().GetJsonData(new LoginReq { name = "admin", password = "x" }, out resp, out msg));
			}
			LoginResp none;
			string downMsg;
			// Outside the using block the backend is disposed, but the saved portal setting still
			// names its address. The call is then expected to give false with a non-empty message.
			Assert.False(BusinessFactory.GetInstance().GetJsonDataService<LoginReq, LoginResp>().GetJsonData(new LoginReq { name = "admin" }, out none, out downMsg));
			Assert.False(string.IsNullOrEmpty(downMsg));
		}

		[Fact]
		public void OneTouchPrintCheckSendsTheTicketFieldInItsForm()
		{
			using (var backend = BackendCollection.Start())
			{
				backend.Answer("/sortApi/sort/checkOneTouchPrint", "{\"status\":\"1\",\"message\":\"\"}");
				CheckOneTouchPrintResp resp;
				string msg;
				Assert.True(BusinessFactory.GetInstance().GetJsonDataService<CheckOneTouchPrintReq, CheckOneTouchPrintResp>()
					.GetJsonData(new CheckOneTouchPrintReq { user_id = "7", is_sort_ticket = "0" }, out resp, out msg, contentType: "application/x-www-form-urlencoded"));
				var sent = backend.Last("/sortApi/sort/checkOneTouchPrint").Body;
				Assert.Contains("user_id=7", sent);
				Assert.Contains("is_sort_ticket=0", sent);
			}
		}

		[Fact]
		public void BasketLoaderFillsTheGlobalContext()
		{
			using (var backend = BackendCollection.Start())
			{
				backend.Answer("/sortApi/sort/BasketList", "{\"status\":\"1\",\"data\":[{\"id\":3,\"name\":\"大筐\",\"weight\":\"0.5\"}]}");
				// GetBasketList fills GlobalContext.BasketList from the answer's data array.
				ContextService.GetBasketList();
				Assert.Equal("大筐", ContextService.GlobalContext.BasketList.Single().name);
			}
		}

		[Fact]
		public void CheckedStoreHouseAndTagReachTheListAndDetailRequests()
		{
			// What ContextService's loaders do with the store houses and the search config.
			ContextService.GlobalContext.StorageHouseList = new List<IdName> { new IdName { id = "H1" }, new IdName { id = "H2" } };
			// No backend is needed here; these requests take their values from the global context.
			ContextService.GlobalContext.GlobalConfig = new SearchConfig { commodity_tag_list = new ObservableCollection<IdName> { new IdName { name = "有机" }, new IdName { name = "进口" } } };
			// What the filters do with a checked store house and a checked tag.
			ContextService.GlobalContext.StorageHouseList[1].IsSelected = true;
			ContextService.GlobalContext.GlobalConfig.commodity_tag_list[0].IsSelected = true;

			// Of the two store houses, only H2 is checked, so store_id is "H2".
			Assert.Equal("H2", new ReqSearchBase().store_id);
			// Only the first tag is checked, so goods_tag_names holds that one name with no
			// separator. Both request types take the same value.
			Assert.Equal("有机", new ReqSearchBase().goods_tag_names);
			Assert.Equal("有机", new GetSortCommodityDetailReq().goods_tag_names);
			// Setting both lists back to null keeps later tests from building requests out of
			// them.
			ContextService.GlobalContext.StorageHouseList = null;
			ContextService.GlobalContext.GlobalConfig = null;
		}

		[Fact]
		public void ConfigValuesAndSavedLoginAreReadBack()
		{
			var config = BusinessFactory.GetInstance().GetAppConfigService();
			config.SetConfigValue("ShowColumnTag", "否");
			Assert.Equal("否", config.GetConfigValue("ShowColumnTag", "是"));
			// A key that was never written gives back the default passed in.
			Assert.Equal("是", config.GetConfigValue("NeverWritten", "是"));

			// The saved name and password are expected to come back unchanged from GetUserInfo.
			Assert.True(config.SaveUserInfo("admin", "secret"));
			var saved = config.GetUserInfo();
			Assert.Equal("admin", saved.name);
			Assert.Equal("secret", saved.password);
		}

		[Fact]
		public void ExtractServiceUnpacksAZip()
		{
			string zip = Path.GetTempFileName();
			// The writer is disposed before the archive, so the entry's content is written before
			// the archive closes. GetTempFileName leaves an empty file, which Update mode opens as
			// a new archive.
			using (var archive = ZipFile.Open(zip, ZipArchiveMode.Update))
			using (var writer = new StreamWriter(archive.CreateEntry("a.txt").Open()))
				writer.Write("hello");
			// The target is a relative name, so it is resolved against the current directory.
			string target = "extract_" + Guid.NewGuid().ToString("N");
			try
			{
				new ExtractService().ExtractFileSync(zip, target);
				Assert.Equal("hello", File.ReadAllText(Path.Combine(target + "\\", "a.txt")));
			}
			finally
			{
				// Cleanup runs even when extraction or the assertion fails, and removes both the
				// zip and the extracted directory.
				File.Delete(zip);
				if (Directory.Exists(target + "\\")) Directory.Delete(target + "\\", true);
				if (Directory.Exists(target)) Directory.Delete(target, true);
			}
		}
	}
}
