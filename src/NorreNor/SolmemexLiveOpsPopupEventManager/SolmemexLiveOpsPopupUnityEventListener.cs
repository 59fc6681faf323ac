/*
 * Declares the handlers for a popup click and its cancel button.
 */
namespace NorreNor.SolmemexLiveOpsPopupEventManager
{
    internal interface SolmemexLiveOpsPopupUnityEventListener
    {
        void onPopupClick();
        void onCancelPopupBtnClick();
    }
}
