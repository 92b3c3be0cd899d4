/*
 * Native ad types; CustomTemplate is the only one defined here.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}
