/*
 * Holds the alert button captions and the launcher's name, title and server addresses. The title
 * is passed to MainController and UnZiper, and the version-mac path is passed to MainController as
 * its version path.
 */
namespace LauncherGuiForMac
{
    class Constants
    {
        internal const string BTN_DOWNLOAD_NOW = "Download Now";
        internal const string BTN_ASK_ME_LATER = "Ask Me Later";
        internal const string BTN_OK = "Ok";
        internal const string BTN_QUIT = "Quit";
        internal const string BTN_TRY_AGAIN = "Try Again";
        
        public const string APPLICATION_NAME = "ClipDramatizer_2.0";
        public const string APPLICATION_SERVER_URL = "https://downloads.example/ClipDramatizer_2.0";
        public const string APPLICATION_TITLE_NAME = "ClipDramatizer 2.0";
        public const string APPLICATION_VERSION_PATH = "https://downloads.example/ClipDramatizer_2.0/version-mac";
    }
}
