/*
 * RTD property types numbered from one; zero matches no member.
 */
namespace Perception.SensorManagement
{
    public enum Teds_RTD_PropertyType
    {
        RTD_PT1000 = 1,
        RTD_PT2000 = 2,
        RTD_RdF_Minco120 = 3,
        RTD_YSI_400 = 4,
    }
}
