// Written for the build: the connectivity check the web clients make; the app's NetworkManager implements it.
namespace BelneVik.Mobile.Business.Interfaces.PlatformSpecific
{
    public interface INetworkManager
    {
        bool IsConnected();
    }
}
