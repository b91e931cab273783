/*
 * License values bound from configuration; all three feed the signature check.
 */
using System;


namespace IxvoLio.Abp.Licenses
{
    public class LicenseOptions
    {
        public DateTime Expire { get; set; }
        public string Sign { get; set; }
        public int Limit { get; set; }
        
    }
}
