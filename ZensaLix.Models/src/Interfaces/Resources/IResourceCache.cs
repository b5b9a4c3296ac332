/*
 * Defines the contract for a locally cached resource record. IResourceKey supplies the identifying
 * strings, and the rest is descriptive metadata plus sync bookkeeping (submitState, UnSyncTimes,
 * isCanQuery). lastUpdateTime and referTimes are typed as strings, so any parsing or comparison
 * falls to callers. jsonPath carries Json.NET's JsonIgnore attribute, the only use of the
 * Newtonsoft namespace here.
 */
using Newtonsoft.Json;

namespace ZensaLix.Models.Interfaces.Resources
{
    /// <summary>
    /// 资源本地缓存基接口
    /// </summary>
    public interface IResourceCache : IResourceKey
    {
        /// <summary>
        /// 资源版本
        /// </summary>
        string resourceVersion { get; set; }

        /// <summary>
        /// 资源类型：｛00：家长签名、01：试卷、02：课件、03：作业、04：视频、05：基础数据｝
        /// </summary>
        string resourceCode { get; set; }

        /// <summary>
        /// 资源标题名称
        /// </summary>
        string resourcesName { get; set; }

        /// <summary>
        /// 资源类型 01：试卷、02：课件、03：作业、04：视频、确认题： 11、单选题：12、多选题：13、判断题：14、填空题：15、主观题：16、录音题：17、听力生成题：18
        /// </summary>
        string contentType { get; set; }

        /// <summary>
        /// 资源格式
        /// </summary>
        string format { get; set; }

        /// <summary>
        /// 学段id
        /// </summary>
        string sectionId { get; set; }

        /// <summary>
        /// 年级id
        /// </summary>
        string gradeId { get; set; }

        /// <summary>
        /// 科目id
        /// </summary>
        string subjectId { get; set; }

        /// <summary>
        /// 学期
        /// </summary>
        string termId { get; set; }

        /// <summary>
        /// 共享范围
        /// </summary>
        string shareRange { get; set; }

        /// <summary>
        /// 创建用户id
        /// </summary>
        string creatorId { get; set; }

        /// <summary>
        /// 题目类型（校准，随机，单元测试题，课本题）
        /// </summary>
        string questionType { get; set; }

        /// <summary>
        /// 类型级别
        /// </summary>
        string typeLevelLabelName { get; set; }

        /// <summary>
        /// 上一次入库时间
        /// </summary>
        string lastUpdateTime { get; set; }

        /// <summary>
        /// 被引用次数
        /// </summary>
        string referTimes { get; set; }

        /// <summary>
        /// 最近一次变动是否已提交
        /// </summary>
        int submitState { get; set; }

        /// <summary>
        /// json路径
        /// </summary>
        [JsonIgnore]
        string jsonPath { get; set; }

        /// <summary>
        /// 是否可查询
        /// </summary>
        bool isCanQuery { get; set; }

        /// <summary>
        /// 未同步的次数
        /// </summary>
        long UnSyncTimes { get; set; }
    }

    /// <summary>
    /// Holds only the three identifying strings, so code that needs just the key can accept this
    /// narrower type. IResourceCache extends it, so every cache implementation must expose them
    /// too.
    /// </summary>
    public interface IResourceKey
    {
        /// <summary>
        /// A settable string with no format or null rule in the contract, so implementers decide
        /// what counts as a valid id.
        /// </summary>
        string resourcesId { get; set; }

        string subContentType { get; set; }

        string clientCode { get; set; }
    }

}
