using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines an object which will be passed to AdmobAd.OnFailedToReceiveAd
    /// listener when an advertisement fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a message containing details about the error.
        /// </summary>
        public string Message { get; set; }
    }
}
