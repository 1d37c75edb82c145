// The plug-in's example: it does the host program's part (the video-management client program,
// which can't be had) and no more. It loads the plug-in as the Smart Client would, configures the
// Vanguard item, runs the parts that touch no WPF type, and closes the plug-in. Run it against the
// service stand-ins (stubs/Services) on this machine.
using System;
using System.Linq;
using System.Threading;
using log4net;
using log4net.Core;
using MilestoneVanguardPlugin;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace Renrelor.PluginHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : "localhost";
            int waitSeconds = args.Length > 1 ? int.Parse(args[1]) : 30;
            log4net.Config.BasicConfigurator.Configure();
            ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository()).Root.Level = Level.Info;

            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            var definition = new MilestoneVanguardPluginDefinition();
            definition.Init();
            Console.WriteLine("{0} {1} by {2}, in the {3}:", definition.Name, definition.VersionString, definition.Manufacturer, EnvironmentManager.Instance.EnvironmentType);
            foreach (ItemNode node in definition.ItemNodes)
                Console.WriteLine("  item node {0} ({1})", node.Name, node.ItemsAllowed);
            foreach (WorkSpacePlugin workSpace in definition.WorkSpacePlugins)
            {
                workSpace.Init();
                Console.WriteLine("  workspace {0}: layout {1}, view items {2}", workSpace.Name, workSpace.ViewLayout.DisplayName, string.Join(", ", workSpace.ViewItemPlugins.Select(v => v.Name)));
            }
            foreach (ViewItemPlugin viewItem in definition.ViewItemPlugins)
                Console.WriteLine("  view item {0}", viewItem.Name);
            foreach (ViewLayout layout in definition.ViewLayouts)
                Console.WriteLine("  view layout {0}", layout.DisplayName);
            foreach (BackgroundPlugin background in definition.BackgroundPlugins)
                Console.WriteLine("  background plugin {0}", background.Name);

            // The administrator adds the Vanguard item and enters its server, through the item
            // manager's control where a display is there to show it.
            ItemManager itemManager = definition.ItemNodes[0].ItemManager;
            Item item = itemManager.CreateItem("Vanguard");
            if (Environment.GetEnvironmentVariable("DISPLAY") != null)
            {
                Console.WriteLine("Help page: " + definition.GenerateUserControl().Controls[0].Text.Split('\r')[0]);
                var detail = (MilestoneVanguardPlugin.Admin.MilestoneVanguardPluginUserControl)itemManager.GenerateDetailUserControl();
                itemManager.FillUserControl(item);
                detail.Address = server;
                detail.UserName = "admin";
                detail.Password = "admin";
                Console.WriteLine("Item saved: " + itemManager.ValidateAndSaveUserControl());
            }
            else
            {
                item.Properties["Address"] = server;
                item.Properties["UserName"] = "admin";
                item.Properties["Password"] = "admin";
                Configuration.Instance.SaveItem(item);
            }
            Console.WriteLine("Vanguard item {0}: server {1}", item.Name, item.Properties["Address"]);

            foreach (BackgroundPlugin background in definition.BackgroundPlugins)
                background.Init();
            Console.WriteLine("Waiting {0} s for notifications: type \"notify 10.0.0.5 1 High\" in the stand-ins.", waitSeconds);
            Thread.Sleep(waitSeconds * 1000);
            foreach (BackgroundPlugin background in definition.BackgroundPlugins)
                background.Close();
            definition.Close();
            Console.WriteLine("Closed.");
            return 0;
        }
    }
}
