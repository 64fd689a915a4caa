/*
 * Pairs a QRCodeType with a content object of any type. Both properties are plain get/set with no
 * checks, so each caller decides what the content holds.
 */
namespace obdato
{
    /// <summary>
    /// 二维码定义类
    /// </summary>
    public class QRCode
    {
        /// <summary>
        /// 二维码类型
        /// </summary>
        private QRCodeType iCodeType;
        public QRCodeType CodeType
        {
            set { iCodeType = value; }
            get { return iCodeType; }
        }
        /// <summary>
        /// 二维码内容
        /// </summary>
        private object oCodeContent;
        public object CodeContent
        {
            set { oCodeContent = value; }
            get { return oCodeContent; }
        }
    }
}
