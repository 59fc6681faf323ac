/*
 * Declares the callbacks for a native ad's load result, where success carries its text, image
 * links and sizes, rating and action label.
 */
namespace DraraVo.NativeAd
{
    internal interface INativeAdEventCallbackListener
    {
        /// <summary>
        /// The width and height parameters describe the icon and screenshot images named by the
        /// paired link strings.
        /// </summary>
        void AdLoadSuccess(string title, string iconImgURL, int iconHeight, int iconWidth,
            string summary_description, string detail_description, string screenshotsImgURL, int screenShotsHeight, int screenShotsWidth,
            string rating, string action);
        void AdLoadFailed(int errorCode, string errorMessage);
    }
}
