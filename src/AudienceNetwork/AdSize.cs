/*
 * Ad sizes: two banner heights and one rectangle height.
 */
namespace AudienceNetwork {
    public enum AdSize {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }
}
