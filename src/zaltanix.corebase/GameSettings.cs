/*
 * Plain settings record, filled by KernelInstaller from Data/game_settings.json.
 */
using System;

namespace zaltanix.corebase
{
    [Serializable]
    public class GameSettings
    {
        public string APP_NAME;
        public string APP_VERSION;
        public string URL_GOOGLE_PLAY;
    }
}
