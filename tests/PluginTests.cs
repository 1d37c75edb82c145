/*
 * Checks what the plugin definition's Init registers under two environment types set on the
 * platform's global EnvironmentManager, and that the item manager keeps a single item.
 */
using System.Linq;
using MilestoneVanguardPlugin;
using MilestoneVanguardPlugin.Admin;
using VideoOS.Platform;
using Xunit;

namespace Renrelor.Tests
{
    public class PluginTests
    {
        [Fact]
        public void InitRegistersTheWorkspaceOnlyInTheSmartClient()
        {
            // The environment type is global, so each definition is created after it is set.
            // Administration gets one item node and one background plugin but no workspace.
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            var admin = new MilestoneVanguardPluginDefinition();
            admin.Init();
            Assert.Equal("Vanguard", admin.ItemNodes.Single().Name);
            Assert.Single(admin.BackgroundPlugins);
            Assert.Empty(admin.WorkSpacePlugins);

            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            var client = new MilestoneVanguardPluginDefinition();
            client.Init();
            Assert.Single(client.ViewItemPlugins);
            var workSpace = client.WorkSpacePlugins.Single();
            // After its own Init, the workspace uses the definition's only layout and its first
            // view item plugin.
            workSpace.Init();
            Assert.Equal(client.ViewLayouts.Single().Id, workSpace.ViewLayout.Id);
            Assert.Equal(client.ViewItemPlugins[0].Id, workSpace.ViewItemPlugins.Single().Id);
        }

        [Fact]
        public void TheItemManagerKeepsOneVanguardItem()
        {
            var manager = new MilestoneVanguardPluginItemManager(System.Guid.NewGuid());
            Item item = manager.CreateItem("Vanguard");
            // A second CreateItem returns the same instance whatever name it is given, and the new
            // item's address property reads as an empty string.
            Assert.Same(item, manager.CreateItem("Another"));
            Assert.Equal(string.Empty, MilestoneVanguardPluginItemManager.GetProperty(item, MilestoneVanguardPluginItemManager.AddressProperty));
        }
    }
}
