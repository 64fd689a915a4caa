/*
 * Sets OBDATO_IMEI to a known number, checks that GetIMEINumber returns the expected encoded form,
 * and restores the earlier value afterwards.
 */
using System;
using Xunit;

namespace obdato.Tests
{
    public class PhoneTests
    {
        [Fact]
        public void IMEIIsReadFromThePhoneAndEncoded()
        {
            string imei = Environment.GetEnvironmentVariable("OBDATO_IMEI");
            Environment.SetEnvironmentVariable("OBDATO_IMEI", "490154203237518");
            try
            {
                Assert.Equal("IKbCI1z191QzpAIbT", GetIMEI.GetIMEINumber());
            }
            finally
            {
                Environment.SetEnvironmentVariable("OBDATO_IMEI", imei);
            }
        }
    }
}
