/*
 * Abstraction that lets shared code ask the device for an identifier string.
 */
namespace eServiceXamarinFrontEnd
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
