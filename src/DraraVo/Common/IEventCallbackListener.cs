/*
 * Declares the callbacks for ad load success, load failure and close.
 */
namespace DraraVo.Common
{
    internal interface IEventCallbackListener
    {
        void AdLoadSuccess();
        void AdLoadFailed(int errorCode, string errorMessage);
        void AdClose();
    }
}
