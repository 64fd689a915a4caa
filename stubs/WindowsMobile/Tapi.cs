// Stand-in for OpenNETCF.Tapi: opens a line whose handle obdato hands to
// lineGetGeneralInfo (cellcore.dll, in stubs/native) to read the IMEI.
using System;

namespace OpenNETCF.Tapi
{
    public enum LINEMEDIAMODE
    {
        INTERACTIVEVOICE
    }

    public enum LINECALLPRIVILEGE
    {
        MONITOR
    }

    public class Tapi
    {
        public void Initialize()
        {
        }

        public Line CreateLine(int deviceID, LINEMEDIAMODE mediaMode, LINECALLPRIVILEGE privilege)
        {
            return new Line(new IntPtr(deviceID + 1));
        }

        public void Shutdown()
        {
        }
    }

    public class Line : IDisposable
    {
        private IntPtr handle;

        internal Line(IntPtr handle)
        {
            this.handle = handle;
        }

        public IntPtr hLine
        {
            get { return handle; }
        }

        public void Dispose()
        {
        }
    }
}
