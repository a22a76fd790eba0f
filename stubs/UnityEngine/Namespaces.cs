// Stand-in for UnityEngine.Assertions, UnityEngine.Rendering and UnityEngine.Video (Unity engine): some
// scripts import these namespaces without using anything from them; one type each makes the namespace exist.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityEngine.Rendering
{
    public static class SortingGroup
    {
    }
}

namespace UnityEngine.Video
{
    public static class VideoPlayer
    {
    }
}
