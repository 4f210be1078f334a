/*
 * Callback delegate types for the banner, interstitial and native ad bridges. Each ad kind has a
 * public no-argument callback and a public callback that takes an error string.
 */
namespace AudienceNetwork {
    public delegate void FBAdViewBridgeCallback ();
    public delegate void FBAdViewBridgeErrorCallback (string error);
    /// <summary>
    /// The internal variants take an int uniqueId in front of the same arguments.
    /// </summary>
    internal delegate void FBAdViewBridgeErrorExternalCallback (int uniqueId, string error);
    internal delegate void FBAdViewBridgeExternalCallback (int uniqueId);

    public delegate void FBInterstitialAdBridgeCallback ();
    public delegate void FBInterstitialAdBridgeErrorCallback (string error);
    internal delegate void FBInterstitialAdBridgeErrorExternalCallback (int uniqueId, string error);
    internal delegate void FBInterstitialAdBridgeExternalCallback (int uniqueId);

    public delegate void FBNativeAdBridgeCallback ();
    public delegate void FBNativeAdBridgeErrorCallback (string error);
    internal delegate void FBNativeAdBridgeErrorExternalCallback (int uniqueId, string error);
    internal delegate void FBNativeAdBridgeExternalCallback (int uniqueId);
    /// <summary>
    /// Native ad validation reports its outcome as a bool.
    /// </summary>
    public delegate void FBNativeAdHandlerValidationCallback (bool success);
}
