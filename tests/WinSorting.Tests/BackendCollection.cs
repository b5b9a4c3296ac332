using System;
using System.IO;
using Xunit;
using ZensaLix.BusinessFramework;
using ZensaLix.Models.LocalModels.BusinessFramework;

namespace WinSorting.Tests
{
	/// <summary>Tests that point the program's portal setting at a TestBackend run one at a time.</summary>
	[CollectionDefinition("Backend", DisableParallelization = true)]
	public class BackendCollection
	{
		/// <summary>Saves the portal setting the way the portal settings window does, pointing at the backend.</summary>
		public static TestBackend Start()
		{
			// The program ships its Config folder beside it.
			Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config"));
			var backend = new TestBackend();
			var uri = new Uri(backend.Url);
			BusinessFactory.GetInstance().GetAppConfigService().SavePortSettingInfos(new PortalSetitingInfo { DeviceID = "001", Address = uri.Host, Port = uri.Port.ToString(), BasePath = "" });
			ContextService.GlobalContext.CurrentLoginUser = null;
			return backend;
		}
	}
}
