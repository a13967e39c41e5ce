/*
 * Lists the communication protocols; None is zero, the enum's default value.
 */
namespace LanviTia.StarterSupportCommon.Enums
{
    public enum CommProtocol
    {
        None = 0,

        Gen7Tsi,

        Gen7Starter
    }
}
