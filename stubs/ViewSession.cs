// Stand-in for the outside view library's session (Awesome.Iiko.ViewSession): it shows no views here,
// so starting and shutting the session do nothing.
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
