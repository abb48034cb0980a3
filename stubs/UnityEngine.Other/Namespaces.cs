// Stand-in for Unity's engine: namespaces that the scripts name with a `using` and take nothing
// from (UnityEngine.Serialization, .Rendering, .U2D, .Playables, .UIElements). A namespace exists
// for the compiler only with a type in it, so each holds one internal marker.
namespace UnityEngine.Serialization
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.U2D
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Playables
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.UIElements
{
    internal static class NamespaceMarker
    {
    }
}
