// Stand-in for the vendor device API type ButterworthFirFilter (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Filters
{
    public class ButterworthFirFilter : Filter
    {
    }
}
