/*
 * Holds the launcher's current stage in one static field. Each assignment to State pushes a
 * readable stage name to the updater's status text and clears its progress text, so every stage
 * change refreshes the UI.
 */
using LegacyLauncher.src.controls.updater;

namespace LegacyLauncher.src.state
{
    public static class StateManager
    {
        public static LauncherState State
        {
            get { return _state; }
            set {
                _state = value;
                LogCurrentState();
                Updater.ChangeStateText(GetStateName());
                // The progress text is cleared so text from the previous stage does not stay on
                // screen.
                Updater.ChangeProgressBarText(string.Empty);
            }
        }

        private static void LogCurrentState()
        {
            
        }

        /// <summary>
        /// Maps the current State to its status label, for example VERSION_CHECK becomes "Checking
        /// for updates". Any value not listed gives an empty string.
        /// </summary>
        private static string GetStateName()
        {
            switch (State)
            {
                case LauncherState.INIT:
                    return "Initializing";
                case LauncherState.VERSION_CHECK:
                    return "Checking for updates";
                case LauncherState.LOAD_REMOTE_FILE_LIST:
                    return "Loading file list";
                case LauncherState.FILE_DISCOVER:
                    return "Discovering files";
                case LauncherState.FILE_VERIFY:
                    return "Verifying files";
                case LauncherState.INSTALL:
                    return "Installing";
                case LauncherState.PATCH:
                    return "Patching";
                case LauncherState.READY_TO_PLAY:
                    return "Ready to play";
                default:
                    return "";
            }
        }

        private static LauncherState _state;
    }
}
