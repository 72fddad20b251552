// Stand-in for the remote game server behind the zaltanix.coreserver calls, run in process. It keeps this
// machine's player in DataFolder: an account (id, nick) made at the first login, and each saved game of the
// player in a file (so that a later run, or a new install, gets it back). A login gives the account, a new
// session and the time of the last save kept; save and load calls act on the saves of the player whose session
// they carry. It answers loads with the kept save, gives the server time from this machine's clock, answers an
// error for a saved file that it cannot read, refuses purchase validations (there is no store here) and answers
// an error for a call without a session of this run and for a command that it does not know.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace Services.GameServer
{
    public static class GameServer
    {
        // Values of the "result" field of every answer.
        public const int Success = 1;
        public const int Error = 2;

        // Values of the "error" field of an answer whose result is Error.
        public const int ErrorNoGameData = 1;
        public const int ErrorPurchaseNotValidated = 2;
        public const int ErrorUnreadableGameData = 3;
        public const int ErrorNoSession = 4;
        public const int ErrorUnknownCommand = 5;

        /// <summary>The folder where the player and the saved games are kept.</summary>
        public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "GameServerData");

        // The player id of each session given in this run.
        private static readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        /// <summary>Runs a command and gives its answer as a JSON object with at least "result".</summary>
        public static string Send(string command, IDictionary<string, string> parameters)
        {
            JsonObject answer;
            parameters.TryGetValue("session", out string session);
            string player = null;
            switch (command)
            {
                case "/User/Login":
                    answer = Login();
                    break;
                case "/Server/Time":
                    answer = new JsonObject { ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                    break;
                case "/InApp/Validate":
                    answer = new JsonObject { ["error"] = ErrorPurchaseNotValidated };
                    break;
                case "/Save/SaveData" or "/Save/LoadData" when session == null || !_sessions.TryGetValue(session, out player):
                    answer = new JsonObject { ["error"] = ErrorNoSession };
                    break;
                case "/Save/SaveData":
                    answer = SaveData(player, parameters);
                    break;
                case "/Save/LoadData":
                    answer = LoadData(player, parameters);
                    break;
                default:
                    answer = new JsonObject { ["error"] = ErrorUnknownCommand };
                    break;
            }

            answer["result"] = answer.ContainsKey("error") ? Error : Success;
            return answer.ToJsonString();
        }

        private static string PlayerPath => Path.Combine(DataFolder, "player.json");

        private static JsonObject ReadPlayer() => JsonNode.Parse(File.ReadAllText(PlayerPath)).AsObject();

        private static void WritePlayer(JsonObject player)
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(PlayerPath, player.ToJsonString());
        }

        // The account (made at the first login), the time of its last save (0 when none) and a new session.
        private static JsonObject Login()
        {
            if (!File.Exists(PlayerPath))
            {
                string id = Guid.NewGuid().ToString("N");
                WritePlayer(new JsonObject { ["id"] = id, ["nick"] = "Player " + id.Substring(0, 6), ["data_time"] = 0 });
            }
            JsonObject player = ReadPlayer();
            string session = Guid.NewGuid().ToString("N");
            _sessions[session] = (string)player["id"];
            player["session"] = session;
            return player;
        }

        private static string SavePath(string player, IDictionary<string, string> parameters)
        {
            return Path.Combine(DataFolder, player, parameters["data_name"] + ".json");
        }

        private static JsonObject SaveData(string player, IDictionary<string, string> parameters)
        {
            int time = int.Parse(parameters["data_time"]);
            var save = new JsonObject { ["body"] = parameters["body"], ["data_time"] = time };
            Directory.CreateDirectory(Path.Combine(DataFolder, player));
            File.WriteAllText(SavePath(player, parameters), save.ToJsonString());
            JsonObject account = ReadPlayer();
            account["data_time"] = time;
            WritePlayer(account);
            return new JsonObject { ["data_time"] = time };
        }

        // An error when nothing was saved under that name, or when the saved file is unreadable.
        private static JsonObject LoadData(string player, IDictionary<string, string> parameters)
        {
            string path = SavePath(player, parameters);
            if (!File.Exists(path))
            {
                return new JsonObject { ["error"] = ErrorNoGameData };
            }
            try
            {
                return JsonNode.Parse(File.ReadAllText(path)).AsObject();
            }
            catch (System.Text.Json.JsonException)
            {
                return new JsonObject { ["error"] = ErrorUnreadableGameData };
            }
        }
    }
}
