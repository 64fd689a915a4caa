/*
 * Lists twelve QR code kinds, and CodeParity, the first, is 0, the default value.
 */
namespace obdato
{
    /// <summary>
    /// 二维码类型
    /// </summary>
    public enum QRCodeType
    {
        CodeParity,
        CodeDW,
        CodeDX,
        CodeCard,
        CodeSM,
        CodeMail,
        CodeTxt,
        CodeWap,
        CodeSms,
        CodeIvr,
        CodeFw,
        CodeSy
    }
}
