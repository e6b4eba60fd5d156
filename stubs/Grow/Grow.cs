// Stand-in for Grow analytics (Grow.Highway, Grow.Insights): Initialize does nothing else.
namespace Grow.Highway
{
    public static class GrowHighway
    {
        public static void Initialize() { }
    }
}

namespace Grow.Insights
{
    public static class GrowInsights
    {
        public static void Initialize() { }
    }
}
