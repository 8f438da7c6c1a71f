/*
 * Holds process-wide session values in static properties with plain getters and setters and no
 * checks, so every reader sees whatever was set last. ExceptionForm, for one, reads
 * SecurityContext and its token's UserLogin as the sender of error reports. SecurityContext must
 * therefore be set before a report is sent.
 */
using NGX.Framework.Client.Security;

namespace LanraLix.CommonLibrary
{
    public class ShareData
    {
        private static string mDomainID;
        private static SecurityContext mSecurityContext;
        /// <summary>
        /// Default property, revenue center and location ids; each stays 0 until it is set.
        /// </summary>
        private static long mPropertyID;
        private static long mRevenueCenterID;
        private static long mLocationID;
        /// <summary>
        /// 产品类型:Opera或Simphony
        /// </summary>
        private static string mProductName;

        private static long mTerminalID;

        public static string ProductName
        {
            get { return ShareData.mProductName; }
            set { ShareData.mProductName = value; }
        }

        public static string DomainID
        {
            get { return mDomainID; }
            set { mDomainID = value; }
        }

        public static SecurityContext SecurityContext
        {
            get { return mSecurityContext; }
            set { mSecurityContext = value; }
        }

        public static long DefaultProperty
        {
            get { return ShareData.mPropertyID; }
            set { ShareData.mPropertyID = value; }
        }

        public static long DefaultRevenueCenter
        {
            get { return mRevenueCenterID; }
            set { mRevenueCenterID = value; }
        }

        public static long DefaultLocation
        {
            get { return ShareData.mLocationID; }
            set { ShareData.mLocationID = value; }
        }

        public static long TeminalID
        {
            get { return ShareData.mTerminalID; }
            set { ShareData.mTerminalID = value; }
        }
    }
}
