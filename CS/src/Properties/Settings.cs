using System.Configuration;

namespace CS.Properties
{
    /// <summary>
    /// The application's settings. Product is the product name the program shows and hands to
    /// TerrainLib.BL.App_Name.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Contoso CutFill")]
        public string Product
        {
            get { return (string)this["Product"]; }
        }
    }
}
