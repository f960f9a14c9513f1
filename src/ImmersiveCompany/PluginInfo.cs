/*
 * Compile-time constants holding the plugin's identifier, display name and version string.
 */
namespace ImmersiveCompany
{
    public static class PluginInfo
    {
        public const string PLUGIN_GUID = "ImmersiveCompany";
        public const string PLUGIN_NAME = "ImmersiveCompany";
        public const string PLUGIN_VERSION = "0.1.0";
    }
}
