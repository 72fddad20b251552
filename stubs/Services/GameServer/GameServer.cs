// Stand-in for the remote game server behind the zaltanix.coreserver calls, run in process. It keeps
// each saved game in a file in DataFolder (so that a later run gets it back), answers loads with it,
// gives the server time from this machine's clock, answers an error for a saved file that it cannot read,
// refuses purchase validations (there is no store here) and answers every other command with plain success.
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

        /// <summary>The folder where the saved games are kept.</summary>
        public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "GameServerData");

        /// <summary>Runs a command and gives its answer as a JSON object with at least "result".</summary>
        public static string Send(string command, IDictionary<string, string> parameters)
        {
            JsonObject answer;
            switch (command)
            {
                case "/Save/SaveData":
                    answer = SaveData(parameters);
                    break;
                case "/Save/LoadData":
                    answer = LoadData(parameters);
                    break;
                case "/Server/Time":
                    answer = new JsonObject { ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                    break;
                default:
                    answer = new JsonObject();
                    break;
            }

            if (answer == null)
            {
                answer = new JsonObject { ["result"] = Error, ["error"] = ErrorNoGameData };
            }
            else if (command.IndexOf("inapp", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                answer = new JsonObject { ["result"] = Error, ["error"] = ErrorPurchaseNotValidated };
            }
            else
            {
                answer["result"] = answer.ContainsKey("error") ? Error : Success;
            }

            return answer.ToJsonString();
        }

        private static string SavePath(IDictionary<string, string> parameters)
        {
            return Path.Combine(DataFolder, parameters["data_name"] + ".json");
        }

        private static JsonObject SaveData(IDictionary<string, string> parameters)
        {
            var save = new JsonObject
            {
                ["body"] = parameters["body"],
                ["data_time"] = int.Parse(parameters["data_time"])
            };
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(SavePath(parameters), save.ToJsonString());
            return new JsonObject { ["data_time"] = save["data_time"].GetValue<int>() };
        }

        // Null (an error answer) when nothing was saved under that name; an error when the saved file is unreadable.
        private static JsonObject LoadData(IDictionary<string, string> parameters)
        {
            string path = SavePath(parameters);
            if (!File.Exists(path))
            {
                return null;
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
