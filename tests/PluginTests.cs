/*
 * Loads the plugin assembly by name and creates its one concrete GH_AssemblyInfo and each concrete
 * GH_Component through a parameterless constructor. It then checks the plugin's name and id, the
 * component count, unique GUIDs, category and subcategory, and icons.
 */
using System;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Xunit;

namespace CORE.Toolbox.Tests
{
    public class PluginTests
    {
        [Fact]
        public void The_host_loads_the_plugin_and_creates_every_component()
        {
            var plugin = Assembly.Load("CORE.Toolbox.Grasshopper");
            var types = plugin.GetTypes().Where(t => !t.IsAbstract).ToList();
            var info = (GH_AssemblyInfo)Activator.CreateInstance(types.Single(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            Assert.False(string.IsNullOrEmpty(info.Name));
            Assert.NotEqual(Guid.Empty, info.Id);

            var components = types.Where(t => typeof(GH_Component).IsAssignableFrom(t)).Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
            // Of the 28 components, 6 are hidden and are exempt from the icon check.
            Assert.Equal(28, components.Count);
            Assert.Equal(28, components.Select(c => c.ComponentGuid).Distinct().Count());
            Assert.All(components, c => Assert.Equal("CORE", c.Category));
            Assert.All(components, c => Assert.Contains(c.SubCategory, new[] { "Tree", "Clean", "Document", "Excel", "Files", "Visualize" }));
            Assert.All(components.Where(c => c.Exposure != GH_Exposure.hidden), c => Assert.NotNull(c.Icon_24x24));
            Assert.Equal(6, components.Count(c => c.Exposure == GH_Exposure.hidden));
        }
    }
}
