// Stand-in helper: the device log where the phone stand-ins record each outward action
// (setting OBDATO_DEVICE_LOG, default device.log in the current directory): one line,
// the action's name then its fields, tab-separated (\ tab CR LF written as \\ \t \r \n).
// Saved contacts are kept in contacts.txt beside it, one contact a line.
using System;
using System.IO;

namespace Microsoft.WindowsMobile
{
    internal static class DeviceLog
    {
        internal static string FileName
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("OBDATO_DEVICE_LOG");
                return string.IsNullOrEmpty(name) ? "device.log" : name;
            }
        }

        internal static string ContactsFileName
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(FileName)), "contacts.txt"); }
        }

        internal static string Line(string[] fields)
        {
            return string.Join("\t", Array.ConvertAll(fields, field => (field ?? "").Replace("\\", "\\\\")
                .Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n"))) + "\n";
        }

        internal static void Write(string action, params string[] fields)
        {
            File.AppendAllText(FileName, action + "\t" + Line(fields));
        }
    }
}
