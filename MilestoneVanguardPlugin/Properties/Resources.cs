using System.Drawing;

namespace MilestoneVanguardPlugin.Properties
{
    /// <summary>
    /// The plug-in's images, embedded in its assembly; both are a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Image VanguardItem
        {
            get { return Load("Blank"); }
        }

        internal static Image VanguardServerLarge
        {
            get { return Load("Blank"); }
        }

        private static Image Load(string name)
        {
            return Image.FromStream(typeof(Resources).Assembly.GetManifestResourceStream("MilestoneVanguardPlugin.Properties." + name + ".png"));
        }
    }
}
