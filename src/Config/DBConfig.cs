/*
 * Reads server addresses and connection strings from the application configuration anew on each
 * access, so a section refreshed at runtime shows on the next read.
 */
using System.Configuration;

namespace ConsoleMPM.Config
{
    static class DBConfig
    {
        public static string KONVE_IP { get => ConfigurationManager.AppSettings["KONVE_IP"]; }
        public static string TRN_KONVE_IP { get => ConfigurationManager.AppSettings["TRN_KONVE_IP"]; }
        public static string MMS_KONVE_IP { get => ConfigurationManager.AppSettings["MMS_KONVE_IP"]; }
        /// <summary>
        /// A name missing from connectionStrings yields null there, so these getters then throw
        /// NullReferenceException.
        /// </summary>
        public static string KONVE_CONSTRING { get => ConfigurationManager.ConnectionStrings["KONVE_CONSTRING"].ConnectionString; }
        public static string INT_KONVE_CONSTRING { get => ConfigurationManager.ConnectionStrings["INT_KONVE_CONSTRING"].ConnectionString; }
        public static string MMS_KONVE_CONSTRING { get => ConfigurationManager.ConnectionStrings["MMS_KONVE_CONSTRING"].ConnectionString; }
    }
}
