/*
 * Tests the shared function registry. Lookup by name ignores case and gives null for an unknown
 * name. Functions tied to a licence option are absent from it. Each registered function must
 * refuse an argument list one shorter than its minimum or one longer than its list of parameter
 * names.
 */
using System.Linq;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.StandardFunctions;
using Xunit;

namespace Perception.Tests.RTFormulaDatabase
{
    public class RTFunctionInfosTests
    {
        [Fact]
        public void StandardFunctionsAreFoundByNameInAnyCase()
        {
            RTFunctionInfos infos = RTFunctionInfos.Instance;

            Assert.Same(infos["Sine"], infos["SINE"]);
            Assert.IsType<RTSinFunctionInfo>(infos["sine"]);
            Assert.IsType<RTCycleRMSInfo>(infos["cyclerms"]);
            Assert.Null(infos["NoSuchFunction"]);
            // Only a lower bound on the count is checked, so this assertion still holds as
            // functions are added.
            Assert.True(infos.Count() >= 40);
            Assert.True(infos.IsStandardPerceptionFunction(infos["Min"]));
        }

        [Fact]
        public void LicensedFunctionsStayOutWithoutTheKeyOption()
        {
            Assert.Null(RTFunctionInfos.Instance[RTSpaceVectorInfo.Name]);
            Assert.Null(RTFunctionInfos.Instance[RTSpaceVectorInfoInv.Name]);
        }

        [Fact]
        public void EveryFunctionRefusesTooFewAndTooManyArguments()
        {
            foreach (IRTFunctionInfo info in RTFunctionInfos.Instance)
            {
                ErrorInfo error;
                if (info.MinimumParameterCount > 0)
                {
                    // The operands have no content because only their count matters here; a
                    // refused call must return null and also set an error.
                    Assert.Null(info.CreateRTFunction(null, null, 1, "F", Operands(info.MinimumParameterCount - 1), out error));
                    Assert.True(error != null, info.Name + " takes too few arguments");
                }
                // The upper limit is the number of parameter names, so a function with optional
                // parameters is tried one past its longest form.
                Assert.Null(info.CreateRTFunction(null, null, 1, "F", Operands(info.ParameterNames.Length + 1), out error));
                Assert.True(error != null, info.Name + " takes too many arguments");
            }
        }

        private static RTParseStackItem[] Operands(int count)
        {
            return Enumerable.Range(0, count).Select(i => new RTParseStackItem(null, null, null, null)).ToArray();
        }
    }
}
