/*
 * Holds compile-time constants: the app version and the endpoint, project, key pair and log store
 * used to reach the cloud logging service.
 */
namespace ZensaLix.Utils
{
	public static class BaseConstants
	{
		public class LogServiceConstants
		{
			public const string EndPoint = "cn-beijing.log.aliyuncs.com";

			public const string ProjectName = "pos-windows";

			public const string AccessKeyId = "YOUR_ACCESS_KEY_ID";

			public const string AccessKey = "YOUR_ACCESS_KEY";

			public const string LogStoreName = "pos-windows-api-dev";
		}

		public const string AppVersion = "15.5.0";

		private const bool NEED_PACK = false;
	}
}
