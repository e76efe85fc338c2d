/*
 * Fullscreen banner rules: MinimumLevelRule is 0, so None is 1, not zero.
 */
namespace Utils.Banners.FullscreenBanner
{
    public enum Rules
    {
        MinimumLevelRule,
        None,
    }
}
