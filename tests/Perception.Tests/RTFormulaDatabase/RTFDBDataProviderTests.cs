using Perception.Common;
using Perception.RTFormulaDatabase.Controls;
using Xunit;

namespace Perception.Tests.RTFormulaDatabase
{
    public class RTFDBDataProviderTests
    {
        [Fact]
        public void EditorOffersSourcesFormulasAndFunctionsWithTheirDescription()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                fixture.SetLine(1, "P", "Ch1 * 2");
                IDataProvider provider = new RTFDBDataProvider(fixture.MainFrame, fixture.Formulas);
                // The PrefixInfo for '@' is passed to the calls below to switch them from sources
                // to function names.
                PrefixInfo function = provider.GetPrefixes().Find(p => p.Prefix == '@');

                Assert.Equal(new[] { "Ch1" }, provider.GetValuesStartingWith("Ch"));
                // "sin" finds "Sine", so completion ignores case. The same holds for "cosine" in
                // the exactness check.
                Assert.Contains("Sine", provider.GetValuesStartingWith("sin", function));
                Assert.True(provider.IsValueExact("Active.RTFormulas.P"));
                Assert.True(provider.IsValueExact("P"));
                Assert.False(provider.IsValueExact("Q"));
                Assert.True(provider.IsValueExact("cosine", function));
                Assert.StartsWith("Min(", provider.GetDescription("Min", function));
                // An unknown function has no description, so null is returned instead of a text.
                Assert.Null(provider.GetDescription("NoSuchFunction", function));
            }
        }
    }
}
