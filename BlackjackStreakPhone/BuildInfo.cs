/*
 * Reports build metadata: a fixed build date string and a version parsed from the executing
 * assembly's full name.
 */
using System;
using System.Reflection;

namespace BlackjackStreakPhone
{
    public class BuildInfo
    {
        public static string BuildDate { get { return "02-08-2012 21:49:20"; } }
        public static Version BuildVersion
        {
            get
            {
                char[] delimiter = new char[] { ',' };
                string s = Assembly.GetExecutingAssembly().FullName;
                var split = s.Split(delimiter);

                string version = "1.0.0.0";
                foreach (var str in split)
                {
                    if( str.Contains("Version=") )
                    {
                        version = str.Trim();
                        version = version.Substring("Version=".Length);
                    }
                }

                return new Version(version);
            }
        }
    }
}
