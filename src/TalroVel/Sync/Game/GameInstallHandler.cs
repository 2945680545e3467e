/*
 * Declares an internal class that has no members and no behaviour.
 */
namespace TalroVel.Sync.Game
{
    class GameInstallHandler {
    }
}
