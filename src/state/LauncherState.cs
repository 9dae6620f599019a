/*
 * Phases of an update run, set on StateManager.State by Updater and FileChain.
 */
namespace LegacyLauncher.src.state
{
    public enum LauncherState
    {
        INIT,
        VERSION_CHECK,
        LOAD_REMOTE_FILE_LIST,
        FILE_DISCOVER,
        FILE_VERIFY,
        INSTALL,
        PATCH,
        READY_TO_PLAY
    }
}
