/*
 * Frame publisher contract: observers register and unregister, and SendNewFrame passes each raw
 * frame buffer on.
 */
namespace GARVOLIX.PluginCore.Info.Streams.Observers {
    public interface IStreamObservable
    {
        void AddObserver(IStreamObserver streamObserver);
        void RemoveObserver(IStreamObserver streamObserver); 
        bool IsEmptyObserver();
        void SendNewFrame(byte[] buffer);
    }
}
