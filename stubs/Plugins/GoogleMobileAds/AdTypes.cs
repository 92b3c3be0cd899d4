// Stand-in for the Google Mobile Ads plug-in: only the types that the given IAdLoaderClient
// interface names. Nothing calls them, so they are bare declarations.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class AdFailedToLoadEventArgs : EventArgs { }
    public class CustomNativeEventArgs : EventArgs { }
}
