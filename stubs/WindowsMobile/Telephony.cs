// Stand-in for Microsoft.WindowsMobile.Telephony.Phone: a call placed is recorded
// as "call" and the number in the device log.
namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string phoneNumber)
        {
            DeviceLog.Write("call", phoneNumber);
        }
    }
}
