/*
 * Defines the request kinds returned by GetNetType, the work states the request classes move
 * through up to Complete, and three queue priority levels.
 */
namespace ZensaLix.HttpCommon
{
    public enum NetType
    {
        HttpBase = 1,
        HttpJson = 2,
        HttpUpload =3,
        HttpDownload =4,
        HttpWeb =5,
        HttpWebDownload = 6
    }

    public enum WorkState
    {
        Init = 100,
        Wait = 101,
        Run = 102,
        Puase = 103,
        Complete = 104
    }

    public enum NetPriority
    {
        PriorityHigh=10,
        PriorityNormal=11,
        PriorityLow=12
    }



} 
