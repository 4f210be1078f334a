/*
 * Internal bridge for ad settings: adding test devices and setting a URL prefix.
 */
namespace AudienceNetwork {
    internal interface IAdSettingsBridge {
        void addTestDevice(string deviceID);
        void setUrlPrefix(string urlPrefix);
    }
}
