using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.Surveillance.Controls;
using Xunit;

namespace GARVOLIX.Tests.Controls
{
    public class CellNameRuleTests
    {
        // The name typed into a cell's context menu must hold something besides blanks; the rule
        // answers with the message to show, or an empty string when the name is taken.
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("   ")]
        [InlineData("\t")]
        public void BlankNameIsRefused(string name)
        {
            var rule = new ValidationTextEditRuleWithoutSpecialCharacters();

            Assert.Equal(UiCoreResource.ValueNotEmptyConsistSpaces, rule.Validate(name));
        }

        [Theory]
        [InlineData("Cam 1")]
        [InlineData(" gate ")]
        public void NameWithTextIsTaken(string name)
        {
            Assert.Equal("", new ValidationTextEditRuleWithoutSpecialCharacters().Validate(name));
        }
    }
}
