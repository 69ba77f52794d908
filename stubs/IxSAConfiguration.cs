// Stand-in for Keysight's instrument configuration library: the read-only configuration interface.
namespace Keysight.SA.InstConfInterfaces
{
    /// <summary>
    /// Read-only view of the instrument configuration.
    /// </summary>
    public interface IxSAConfiguration
    {
        string ModelNumber { get; }

        string SerialNumber { get; }

        string ModelName { get; }

        bool HostIdEnabled { get; }

        string CurrentProcessConfigName { get; }
    }
}
