/*
 * A static, shared list of three colon-separated device identifier strings, open to any caller.
 */
using System.Collections.Generic;

namespace Cynelin.IoCConfig
{
    public static class DebuggingDevicesInfo
    {
        public static List<string> DebuggingDevicesIds = new List<string>()
        {
            "50:2e:5c:ee:1b:df",
            "02:00:00:44:55:66",
            "04:d6:aa:07:0a:d3"
        };
    }    
}
