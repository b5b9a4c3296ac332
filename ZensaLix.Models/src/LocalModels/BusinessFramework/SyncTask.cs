/*
 * Describes one queued data task as plain fields: a sequence number, request type and time, and
 * the target class and method named by string. It also holds arguments and return value, request
 * JSON with its request and response type names, and the ids of tasks it depends on,
 * comma-separated in BeforeSyncId. The class itself does no queuing, invocation or dependency
 * checking.
 */
using System;
using System.Collections.Concurrent;

namespace ZensaLix.Models.LocalModels.BusinessFramework
{
    /// <summary>
    /// 数据队列任务类
    /// </summary>
    public class SyncTask
    {

        #region Property 

        /// <summary>
        /// 任务编号
        /// </summary>
        public long QueueNo { get; set; }

        /// <summary>
        /// 请求类型
        /// </summary>
        public int ReqType { set; get; }
        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime ReqTimeStamp { get; set; }
        /// <summary>
        /// 目标类
        /// </summary>
        public string TargetInstance { get; set; }
        /// <summary>
        /// 目标方法
        /// </summary>
        public string MethodBase { get; set; }
        /// <summary>
        /// 请求参数
        /// </summary>
        public string Arguments { get; set; }
        /// <summary>
        /// 返回值
        /// </summary>
        public string ReturnValue { get; set; }

        /// <summary>
        /// 请求对象类
        /// </summary>
        public string ReqJson { set; get; }
        /// <summary>
        /// 对象类名称
        /// </summary>
        public string ReqModeType { get; set; }
        /// <summary>
        /// 结果对象类
        /// </summary>
        public string RespModeType { get; set; }

        /// <summary>
        /// 依赖队列 多个用英文逗号隔开
        /// </summary>
        public string BeforeSyncId { get; set; }

        /// <summary>
        ///通关日志ID
        /// </summary>
        public string BookId { get; set; }

        /// <summary>
        ///进度ID
        /// </summary>
        public string CatalogId { get; set; }

        /// <summary>
        ///备课日志ID
        /// </summary>
        public string PreparelogId { get; set; }

        /// <summary>
        ///班级排课ID
        /// </summary>
        public string ScheduleId { get; set; }
        /// <summary>
        /// Carries no description. Like the other id strings here, it is stored as given with no
        /// format check.
        /// </summary>
        public string CourseHourId { get; set; }

        /// <summary>
        ///本地用户编码
        /// </summary>
        public string UserAccoount { get; set; }
        /// <summary>
        ///视频碎片类型
        /// </summary>
        public string SubContentType { get; set; }

        /// <summary>
        /// Starts at zero for a new task; nothing in this class increments or limits it.
        /// </summary>
        public int RetryTimes { get; set; }

        #endregion

    }
}
