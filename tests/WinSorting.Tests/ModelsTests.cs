/*
 * Checks that ServerResult's message follows its code's description, and that setting any message,
 * null included, switches the code to UploadError.
 */
using Xunit;
using ZensaLix.Models.JsonModels.Update;

namespace WinSorting.Tests
{
	public class ModelsTests
	{
		[Fact]
		public void ServerResultMessageIsTheEnumDescriptionOfItsCode()
		{
			var result = new ServerResult { ResultCode = ServerResults.InternalError };
			Assert.Equal("服务器内部错误", result.ResultMessage);
			result.ResultMessage = "文件上传响应出现异常！";
			Assert.Equal(ServerResults.UploadError, result.ResultCode);
			result.ResultMessage = "连接超时";
			Assert.Equal(ServerResults.UploadError, result.ResultCode);
			result.ResultMessage = null;
			Assert.Equal(ServerResults.UploadError, result.ResultCode);
		}
	}
}
