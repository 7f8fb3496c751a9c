/*
 * Sensor types numbered from one; zero matches no defined member.
 */
namespace Perception.SensorManagement
{
    public enum SELDAVIKSensorType
    {
        GSV_TC_QUADRATURE = 1,
        PMX_TC_BI_DIRECTIONAL = 2,
        PMX_TC_QUADRATURE = 3,
    }
}
