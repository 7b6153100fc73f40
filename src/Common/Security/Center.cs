/*
 * Lists the antispyware, antivirus and firewall products that Windows Security Center knows, by
 * querying WMI in root\SecurityCenter2. Where the query fails (no Security Center, as on servers,
 * or no WMI at all) the list is empty, so callers never see an exception.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace TalvaVel.Common.Security
{
    internal static class Center
    {
        private const string _scope = @"root\SecurityCenter2";

        public static List<Solution> FindAllAntispywares()
        {
            return FindAll("AntiSpywareProduct");
        }

        public static List<Solution> FindAllAntiviruses()
        {
            return FindAll("AntiVirusProduct");
        }

        public static List<Solution> FindAllFirewalls()
        {
            return FindAll("FirewallProduct");
        }

        private static List<Solution> FindAll(string type)
        {
            var list = new List<Solution>();

            try
            {
                using var searcher = new ManagementObjectSearcher(_scope, $"SELECT displayName, productState FROM {type}");
                using var results = searcher.Get();

                foreach (ManagementBaseObject result in results)
                {
                    using (result)
                    {
                        list.Add(new Solution(
                            Convert.ToString(result["displayName"]),
                            Convert.ToUInt32(result["productState"])));
                    }
                }
            }
            catch (Exception)
            {
                // Logger calls this while reporting, so a failure here is not reported again.
                list.Clear();
            }

            return list;
        }
    }
}
