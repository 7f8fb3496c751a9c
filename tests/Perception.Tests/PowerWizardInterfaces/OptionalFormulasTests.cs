/*
 * Reads the DescriptionAttribute on the DQ0 member of PWOptionalFormulas by reflection, and checks
 * that it holds the resource key PWOptionalFormulas_DQ0.
 */
using System.ComponentModel;
using System.Reflection;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardInterfaces
{
    public class OptionalFormulasTests
    {
        [Fact]
        public void OptionalFormulaDescriptionsComeFromTheResources()
        {
            FieldInfo field = typeof(PWOptionalFormulas).GetField(nameof(PWOptionalFormulas.DQ0));
            var description = field.GetCustomAttribute<DescriptionAttribute>();

            // GetCustomAttribute returns null when the attribute is missing, so in that case this
            // line fails with a NullReferenceException instead of an assertion message.
            Assert.Equal("PWOptionalFormulas_DQ0", description.Description);
        }
    }
}
