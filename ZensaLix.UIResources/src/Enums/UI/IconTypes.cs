/*
 * Gives each kind of resource a fixed number, from 0 through 40 with no gaps, for picking the icon
 * that the resource shows. The values are written out explicitly, so reordering the members in
 * source does not change what a stored or compared number means. Names with an Old prefix take 18
 * to 26 and sit beside their newer counterparts, for example OldAudio at 18 next to Audio at 0 and
 * OldVideo at 26 next to Video at 36.
 */
namespace ZensaLix.UIResources.Enums.UI
{
    /// <summary>
    /// Default is 3, not 0, so an IconTypes field that was never assigned holds Audio rather than
    /// Default. Customer comes last at 40, after Zip at 39, and a new member appended after it
    /// would take 41 without shifting any existing value. Epub2Courseware is 7 and Epub3Courseware
    /// is 8. Two pairs of names, PPT with PptCourseware and Courseware with CustomerCourseware,
    /// have separate values, so code that maps icons must handle each value on its own.
    /// </summary>
    public enum IconTypes
    {
        /// <summary>
        /// éŸ³é¢‘
        /// </summary>
        Audio = 0,
        /// <summary>
        /// è¯¾ä»¶
        /// </summary>
        Courseware = 1,
        /// <summary>
        /// è¯¾ä»¶
        /// </summary>
        CustomerCourseware = 2,
        /// <summary>
        /// é»˜è®¤å›¾æ ‡
        /// </summary>
        Default = 3,
        /// <summary>
        /// è®¨è®º
        /// </summary>
        Discuss = 4,
        /// <summary>
        /// åŠ å¯†èƒŒæ™¯å›¾
        /// </summary>
        EncryptResx = 5,
        /// <summary>
        /// Excel
        /// </summary>
        Excel = 6,
        /// <summary>
        /// Epub3è¯¾ä»¶
        /// </summary>
        Epub2Courseware = 7,
        /// <summary>
        /// Epub3è¯¾ä»¶
        /// </summary>
        Epub3Courseware = 8,
        /// <summary>
        /// ä½œä¸šç»ƒä¹ 
        /// </summary>
        Exercise = 9,
        /// <summary>
        /// faæ–‡ä»¶
        /// </summary>
        Flash = 10,
        /// <summary>
        /// æ–‡ä»¶å¤¹
        /// </summary>
        Floder = 11,
        /// <summary>
        /// å…¬å¼
        /// </summary>
        Formula = 12,
        /// <summary>
        /// æ¸¸æˆ
        /// </summary>
        GameExercise= 13,
        /// <summary>
        /// å‡ ä½•ç”»æ¿
        /// </summary>
        Geometry = 14,
        /// <summary>
        /// ä½œä¸š
        /// </summary>
        HomeWork = 15,
        /// <summary>
        /// å›¾ç‰‡
        /// </summary>
        Image = 16,
        /// <summary>
        /// æ€ç»´å¯¼å›¾
        /// </summary>
        MindMap = 17,
        /// <summary>
        /// éŸ³é¢‘
        /// </summary>
        OldAudio = 18,
        /// <summary>
        /// æ—§è‡ªå®šä¹‰ç»“æž„å¾®è¯¾
        /// </summary>
        OldCustom = 19,
        /// <summary>
        /// æ–‡æ¡£
        /// </summary>
        OldDocument = 20,
        /// <summary>
        /// Faç½‘é¡µ
        /// </summary>
        OldFlash = 21,
        /// <summary>
        /// Office
        /// </summary>
        OldOffice = 22,
        /// <summary>
        /// å›¾ç‰‡
        /// </summary>
        OldPicture = 23,
        /// <summary>
        /// PPT
        /// </summary>
        OldPPT = 24,
        /// <summary>
        /// é¢˜ç›®ç»ƒä¹ 
        /// </summary>
        OldExercise = 25,
        /// <summary>
        /// è§†é¢‘
        /// </summary>
        OldVideo = 26,
        /// <summary>
        /// ç½‘ç»œèµ„æº
        /// </summary>
        OnlineResx = 27,
        /// <summary>
        /// è¯•å·
        /// </summary>
        Paper = 28,
        /// <summary>
        /// PDFæ–‡ä»¶
        /// </summary>
        PDF = 29,
        /// <summary>
        /// PPTè¯¾ä»¶
        /// </summary>
        PPT = 30,
        /// <summary>
        /// Pptè¯¾ä»¶
        /// </summary>
        PptCourseware = 31,
        /// <summary>
        /// é¢„è§ˆ
        /// </summary>
        Preview = 32,

        /// <summary>
        /// é¢˜ç›®
        /// </summary>
        Question = 33,

        /// <summary>
        /// æ•™æ¡ˆ
        /// </summary>
        TeachPlan = 34,

        /// <summary>
        /// æ–‡æœ¬
        /// </summary>
        Text = 35,

        /// <summary>
        /// è§†é¢‘
        /// </summary>
        Video = 36,
        /// <summary>
        /// æŠ•ç¥¨
        /// </summary>
        Vote = 37,
        /// <summary>
        /// å¤´ç¡¬ä»¶
        /// </summary>
        Word = 38,
        /// <summary>
        /// å‹ç¼©åŒ…
        /// </summary>
        Zip = 39,

        /// <summary>
        /// è‡ªå®šä¹‰
        /// </summary>
        Customer = 40,
    }
}
