// Stand-in for two outside libraries that no registry serves here: the KW capture-card streaming
// SDK (KW.SDK.Streaming.HMESDK) and DirectShowLib. ShareView's StreamContext only declares fields
// of these types and calls none of their members, so they are empty declarations.
namespace KW.SDK.Streaming.HMESDK
{
    public struct hme_inputcard
    {
    }

    public interface _IR30InputCard
    {
    }

    public interface IOutputSurfaceKW
    {
    }

    public interface ISessionSurfaceKW
    {
    }

    public delegate void NRCallbackFn();

    public class CaptionEvent
    {
    }
}

namespace DirectShowLib
{
    public interface IAMTVTuner
    {
    }

    public interface IBaseFilter
    {
    }
}
