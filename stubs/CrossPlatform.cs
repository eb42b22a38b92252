// Stand-in for the cross-platform analytics and store-review plug-in (SA.CrossPlatform): no
// analytics service or store is reached; each call prints what it would do.
using System;

namespace SA.CrossPlatform.Analytics
{
    public static class UM_AnalyticsService
    {
        public static readonly AnalyticsClient Client = new AnalyticsClient();

        public class AnalyticsClient
        {
            public void Init() => Console.WriteLine("[analytics] started");
        }
    }
}

namespace SA.CrossPlatform.UI
{
    public static class UM_ReviewController
    {
        public static void RequestReview() => Console.WriteLine("[review] the store's rating prompt would open");
    }
}
