/*
 * Lists the host service kinds, numbered from zero in declaration order.
 */
namespace Symphony.Harmony
{   
    #region Enumerations

    public enum HostServiceType
    {
        ConsoleServerWeb,
        ConsoleServerTcp,
        IISServer,
        ServiceServerWeb,
        ServiceServerTcp,
        RelayServer,
        Direct
    }
    #endregion    
}
