// Stand-in for FirewallAPI.Firewall (the firewall rules helper library): no firewall exists to change here, so
// adding an application rule is refused.
namespace FirewallAPI
{
    public static class Firewall
    {
        public static bool EnableApplication(string applicationPath)
        {
            return false;
        }
    }
}
