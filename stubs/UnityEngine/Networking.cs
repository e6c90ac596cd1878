// Stand-in for the engine's UnityEngine.Networking namespace: src imports it and uses nothing from it.
namespace UnityEngine.Networking
{
    internal static class NetworkingNamespace
    {
    }
}
