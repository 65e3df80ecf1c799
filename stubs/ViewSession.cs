// Stand-in for the UI-session library (Awesome.Iiko.ViewSession): no host UI exists here, so the
// session has nothing to open or close.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
