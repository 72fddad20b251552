/*
 * Stores the market as JSON both in a local file and on the game server, and rebuilds a
 * MarketModel from a stored copy. Save() copies the running MarketModel and the state of every
 * generator into a SaveModel, including each employee's remaining production time. Save(SaveModel)
 * writes that copy to disk through WriteLocal and uploads the same JSON text. Load reads the file
 * and ServerLoad reads the server copy; both keep the result in _saveModel, which LoadMarketModel
 * turns back into a MarketModel whose generators are created through the factory. ServerLoad also
 * overwrites the local file, and the app saves itself when it goes to the background or quits, as
 * long as gameplaySystem is set.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zenject;

namespace Zaltanix.IdleMarket.Saves
{
    /// <summary>
    /// Keeps the market in a local save file (in Application.persistentDataPath) and on the game
    /// server (CallSaveData / CallLoadData), and builds the MarketModel from the save.
    /// </summary>
    public class SaveSystem : MonoBehaviour
    {
        /// <summary>
        /// Used both for the file name (market.json) and as the server's data name, so the local
        /// and server copies share one key.
        /// </summary>
        public const string DATA_NAME = "market";
        /// <summary>
        /// Given to Load's onError when the file exists but yields no save; the file has already
        /// been deleted by then.
        /// </summary>
        public const string JSON_ERROR = "JSON";
        /// <summary>
        /// Given to Load's onError when there is no file at LocalSavePath; nothing else is touched
        /// in that case.
        /// </summary>
        public const string NO_LOCAL_SAVE = "NO_LOCAL_SAVE";

        /// <summary>
        /// Source of the running market for Save(); while it is null, the pause and quit handlers
        /// skip saving.
        /// </summary>
        public GameplaySystem gameplaySystem;

        /// <summary>
        /// Supplies the starting save for a new player and each generator's static data, looked up
        /// by templateId.
        /// </summary>
        [Inject] private MarketGameStaticModel _staticModel;
        [Inject] private GeneratorModel.Factory _generatorFactory;
        [Inject] private CallSaveData.Factory _callSaveDataFactory;
        [Inject] private CallLoadData.Factory _callLoadDataFactory;
        /// <summary>
        /// Supplies the time that Save() stamps on the market, which is also sent with the upload
        /// as its data time.
        /// </summary>
        [Inject] private ServerTimeController _serverTimeController;

        /// <summary>
        /// The last save loaded or written.
        /// </summary>
        private SaveModel _saveModel;

        /// <summary>
        /// Built again on every access from Application.persistentDataPath.
        /// </summary>
        private string LocalSavePath => Path.Combine(Application.persistentDataPath, DATA_NAME + ".json");

        public bool IsLocalSaveAvailable()
        {
            return File.Exists(LocalSavePath);
        }

        /// <summary>
        /// Reads the local save. A file that cannot be parsed is deleted and reported as "JSON".
        /// </summary>
        public void Load(Action<SaveModel> onLoaded, Action<string> onError)
        {
            // Checked first so that a missing file reports NO_LOCAL_SAVE instead of making
            // ReadAllText throw.
            if (!IsLocalSaveAvailable())
            {
                onError(NO_LOCAL_SAVE);
                return;
            }

            SaveModel saveModel;
            try
            {
                // Only JsonException is caught here; an I/O error from ReadAllText propagates to
                // the caller.
                saveModel = JsonConvert.DeserializeObject<SaveModel>(File.ReadAllText(LocalSavePath));
            }
            catch (JsonException e)
            {
                Debug.LogError("Local save is corrupt: " + e.Message);
                saveModel = null;
            }

            // Covers both a parse failure and text that deserializes to null, such as the literal
            // null.
            if (saveModel == null)
            {
                // The unreadable file is removed, so IsLocalSaveAvailable turns false and later
                // loads do not hit it again.
                File.Delete(LocalSavePath);
                onError(JSON_ERROR);
                return;
            }

            // Cached so that LoadMarketModel can build from it without reading the file again.
            _saveModel = saveModel;
            onLoaded(saveModel);
        }

        /// <summary>
        /// Downloads the server copy and keeps it as the local save.
        /// </summary>
        public void ServerLoad(Action<SaveModel> onLoaded, Action<int> onErrorCode)
        {
            // A new call object for each request; its fields are set before Send and are read back
            // in the callback.
            CallLoadData call = _callLoadDataFactory.Create();
            call.dataName = DATA_NAME;
            call.Send(() =>
            {
                // On failure, the server's error code goes to the caller and the local file is
                // left as it was.
                if (call.result != CallResult.SUCCESS)
                {
                    onErrorCode(call.error);
                    return;
                }

                SaveModel saveModel = null;
                try
                {
                    // A null body becomes an empty string, so it ends at the null check below
                    // either way.
                    saveModel = JsonConvert.DeserializeObject<SaveModel>(call.body ?? "");
                }
                catch (JsonException e)
                {
                    Debug.LogError("Server save is corrupt: " + e.Message);
                }

                if (saveModel == null)
                {
                    // A download that succeeds but holds no usable save is reported with this code
                    // rather than a server code.
                    onErrorCode(zaltanix.ErrorCodes.ErrorDownloadingGameData);
                    return;
                }

                _saveModel = saveModel;
                // Written before onLoaded, so the local file already matches the server copy when
                // the caller continues.
                WriteLocal(saveModel);
                onLoaded(saveModel);
            });
        }

        /// <summary>
        /// Saves the running market, stamped with the server time.
        /// </summary>
        public void Save()
        {
            MarketModel market = gameplaySystem.GetMarketModel();
            // Stamps the live MarketModel itself, so the running market also carries the time of
            // its last save.
            market.timestamp = _serverTimeController.GetServerTimestamp();

            // The same set of fields that LoadMarketModel copies back; a field added on one side
            // has to be added on the other to survive a save.
            var saveModel = new SaveModel
            {
                money = market.money,
                moneyPending = market.moneyPending,
                evolution = market.evolution,
                shopsBuilded = market.shopsBuilded,
                customersServed = market.customersServed,
                statistics = market.statistics,
                currentQuest = market.currentQuest,
                timestamp = market.timestamp,
                elapsedTime = market.elapsedTime,
                finishVideoPowerUpTimestamp = market.finishVideoPowerUpTimestamp,
                videosWatchedForAdCampaign = market.videosWatchedForAdCampaign,
                videoPowerUpTimeIncrease = market.videoPowerUpTimeIncrease,
                maxVideoPowerUpTimeIncrease = market.maxVideoPowerUpTimeIncrease
            };

            // One GeneratorSaveModel per zone; the dictionary key is saved as id and becomes the
            // zones key again on load.
            foreach (var pair in market.zones)
            {
                GeneratorModel generator = pair.Value;
                // Sized by TotalEmployees and filled from shopEmployees, so shopEmployees must
                // hold at least that many entries.
                var employeesTimeLeft = new float[generator.TotalEmployees];
                for (int i = 0; i < employeesTimeLeft.Length; i++)
                {
                    employeesTimeLeft[i] = generator.shopEmployees[i].timeToEndProduction;
                }

                saveModel.generators.Add(new GeneratorSaveModel
                {
                    id = pair.Key,
                    templateId = generator.templateId,
                    level = generator.level,
                    productIndex = generator.ProductIndex,
                    employeesBought = generator.employeesBought,
                    employeesGifted = generator.employeesGifted,
                    researchLevel = generator.researchLevel,
                    employeesTimeLeft = employeesTimeLeft,
                    maxPeopleInQueue = generator.maxPeopleInQueue,
                    speedMultiplier = generator.speedMultiplier,
                    costMultiplier = generator.costMultiplier,
                    productionMultiplier = generator.productionMultiplier
                });
            }

            // Passes the finished copy to the overload below, which writes the file and uploads
            // it.
            Save(saveModel);
        }

        /// <summary>
        /// Stores the given save locally and sends it to the server.
        /// </summary>
        public void Save(SaveModel saveModel)
        {
            // Set first, so LoadMarketModel sees this save even if the upload fails later.
            _saveModel = saveModel;
            // The JSON written to disk is reused as the upload body, so both copies hold the same
            // text.
            string body = WriteLocal(saveModel);

            CallSaveData call = _callSaveDataFactory.Create();
            call.dataName = DATA_NAME;
            call.dataTime = saveModel.timestamp;
            call.body = body;
            // The callback only logs a failure; the local file is already written, and no retry
            // happens here.
            call.Send(() =>
            {
                if (call.result != CallResult.SUCCESS)
                {
                    Debug.LogError("Server save failed: " + call.error);
                }
            });
        }

        /// <summary>
        /// The market of the last save loaded or written, else of the local save, else a new one.
        /// </summary>
        public MarketModel LoadMarketModel()
        {
            // Only when nothing is cached; if the file is corrupt, Load deletes it and _saveModel
            // stays null, and both callbacks are ignored.
            if (_saveModel == null && IsLocalSaveAvailable())
            {
                Load(saveModel => { }, error => { });
            }

            // A new player, or one whose file was missing or unreadable, starts from
            // SaveModel.CreateInitialModel.
            SaveModel save = _saveModel ?? SaveModel.CreateInitialModel(_staticModel);

            var market = new MarketModel
            {
                money = save.money,
                moneyPending = save.moneyPending,
                evolution = save.evolution,
                shopsBuilded = save.shopsBuilded,
                customersServed = save.customersServed,
                statistics = save.statistics,
                currentQuest = save.currentQuest,
                timestamp = save.timestamp,
                elapsedTime = save.elapsedTime,
                finishVideoPowerUpTimestamp = save.finishVideoPowerUpTimestamp,
                videosWatchedForAdCampaign = save.videosWatchedForAdCampaign,
                videoPowerUpTimeIncrease = save.videoPowerUpTimeIncrease,
                maxVideoPowerUpTimeIncrease = save.maxVideoPowerUpTimeIncrease
            };

            foreach (GeneratorSaveModel generatorSave in save.generators)
            {
                // Static data is found by templateId, not by id, so several zones can share one
                // template.
                GeneratorStaticModel staticModel = _staticModel.GetGeneratorStaticModel(generatorSave.templateId);
                GeneratorModel generator = _generatorFactory.Create(staticModel, market);
                generator.id = generatorSave.id;
                generator.templateId = generatorSave.templateId;
                generator.level = generatorSave.level;
                generator.employeesBought = generatorSave.employeesBought;
                generator.employeesGifted = generatorSave.employeesGifted;
                generator.researchLevel = generatorSave.researchLevel;
                generator.maxPeopleInQueue = generatorSave.maxPeopleInQueue;
                generator.speedMultiplier = generatorSave.speedMultiplier;
                generator.costMultiplier = generatorSave.costMultiplier;
                generator.productionMultiplier = generatorSave.productionMultiplier;
                // A save without this array keeps the times the factory set. Otherwise the loop
                // stops at the shorter length: 5 saved times for 3 employees restore 3 and drop 2,
                // while 2 saved times for 4 employees leave the last 2 unchanged.
                if (generatorSave.employeesTimeLeft != null)
                {
                    for (int i = 0; i < generatorSave.employeesTimeLeft.Length && i < generator.TotalEmployees; i++)
                    {
                        generator.shopEmployees[i].timeToEndProduction = generatorSave.employeesTimeLeft[i];
                    }
                }
                // Uses indexer assignment, so a duplicate id in the save replaces the earlier
                // generator instead of throwing.
                market.zones[generatorSave.id] = generator;
            }

            return market;
        }

        private string WriteLocal(SaveModel saveModel)
        {
            string body = JsonConvert.SerializeObject(saveModel);
            // Makes sure the folder exists before writing; it does nothing if the folder is
            // already there.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(LocalSavePath, body);
            return body;
        }

        private void OnApplicationPause(bool paused)
        {
            // Saves when the app goes to the background; the matching resume call (paused false)
            // does nothing.
            if (paused && gameplaySystem != null)
            {
                Save();
            }
        }

        private void OnApplicationQuit()
        {
            // Quitting saves too, so the last state is uploaded as well as written to disk.
            if (gameplaySystem != null)
            {
                Save();
            }
        }
    }
}
