/*
 * Gathers the static image and icon properties of six resource classes from the controls and
 * view-model assemblies and reads each one. A missing or mistyped embedded resource then fails the
 * test with the property's name.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using GARVOLIX.Controls.Resources;
using GARVOLIX.ViewModels.Holders;
using Xunit;

namespace GARVOLIX.Tests.Controls
{
    public class ResourceImageTests
    {
        // Every image a resource class of the operator's screens declares (cell buttons, tree icons)
        // loads from its embedded resources as the type its property declares.
        [Fact]
        public void EveryImagePropertyOfTheResourceClassesLoads()
        {
            var controls = typeof(UiCoreResource).Assembly;
            var viewModels = typeof(TreeImageHolder).Assembly;
            // GetType with true throws when a class name does not resolve, so a renamed class
            // fails here rather than in the projection.
            var properties = new[]
                {
                    typeof(UiCoreResource),
                    controls.GetType("GARVOLIX.Controls.Properties.Resources", true),
                    typeof(GARVOLIX.ViewModels.Resources),
                    viewModels.GetType("GARVOLIX.ViewModels.FileBrowserDialog.FileSystemResource", true),
                    viewModels.GetType("GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.ArchiveSystemResource", true),
                    viewModels.GetType("GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.ArchiveSystemTimeResource", true),
                }
                .SelectMany(t => t.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(p => typeof(Image).IsAssignableFrom(p.PropertyType) || p.PropertyType == typeof(Icon))
                .ToList();

            // The fixed count fails the test when an image property is added or removed without
            // this number being updated.
            Assert.Equal(38, properties.Count);
            foreach (var property in properties)
            {
                var value = property.GetValue(null);
                // IsInstanceOfType is false for null, so a property returning null also fails.
                Assert.True(property.PropertyType.IsInstanceOfType(value), property.DeclaringType.Name + "." + property.Name);
            }
        }
    }
}
