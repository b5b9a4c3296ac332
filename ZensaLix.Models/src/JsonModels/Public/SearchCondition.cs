/*
 * Describes one key, operator and value filter term. The nested OperatorEnum lists comparisons,
 * each tagged through EnumDescription with upper-case text such as GREATER_THAN.
 */
using ZensaLix.Utils;

namespace ZensaLix.Models.JsonModels.Public
{
    public class SearchCondition
    {
        public string key { get; set; }

        public string value { get; set; }

        /// <summary>
        /// The @ is needed because operator is a C# keyword; the serialized property name is plain
        /// "operator".
        /// </summary>
        public string @operator { get; set; }

        public enum OperatorEnum
        {
            [EnumDescription("GREATER_THAN")]
            Greater,
            [EnumDescription("LESS_THAN")]
            Less,
            [EnumDescription("EQUAL")]
            Equal,
            [EnumDescription("NOT_EQUAL")]
            NotEqual,
            [EnumDescription("GREATER_EQUAL")]
            GreaterEqual,
            [EnumDescription("LESS_EQUAL")]
            LessEqual,
            [EnumDescription("MATCH")]
            Match,
            [EnumDescription("FUZZY_MATCH")]
            FuzzyMatch,
            [EnumDescription("IN")]
            In
        }
    }
}
