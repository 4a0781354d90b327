/*
 * States of a game-service connection, where Default is 0.
 */
namespace Core.GameServices
{
    public enum ConnectionState
    {
        Default,
        NeedConnect,
        Connected,
        Disconnected,
        ConnectionBlocked
    }
}
