/*
 * Enumerates server response codes, each tagged through EnumDescription from ZensaLix.Utils with a
 * readable Chinese message. Values are explicit and not in numeric order, and UploadError is
 * negative.
 */
using ZensaLix.Utils;

namespace ZensaLix.Models.JsonModels.Update
{
    /// <summary>
    /// Casting an unlisted integer code to this enum still succeeds but yields an unnamed value, so
    /// check it with Enum.IsDefined first.
    /// </summary>
    public enum ServerResults
    {
        [EnumDescription("文件上传响应出现异常！")]
        UploadError = -1,

        [EnumDescription("服务器内部错误")]
        InternalError = 400,

        [EnumDescription("服务器连接失败，请检查网络是否正常！")]
        NetworkError = 503,

        [EnumDescription("请求失败")]
        Failed = 300,

        [EnumDescription("请求参数错误")]
        ReqParameterError = 301,

        [EnumDescription("文件不存在")]
        FileNoExist = 302,

        [EnumDescription("用户未登录")]
        UserUnlogin = 1001,

        [EnumDescription("用户不存在")]
        UserNoExist = 1002,

        [EnumDescription("已存在相同数据")]
        HasExist = 1004,

        [EnumDescription("请求成功")]
        Success = 200,

        [EnumDescription("请求成功无响应体")]
        SuccessWithoutBody = 201,

        [EnumDescription("未授权的访问地址")]
        UnauthorizedUrl = 4002,
    }
}
