/*
 * Registers the framework's services in the Zenject container, mostly as singletons made on first
 * request. The kernel settings, the clock and the input module are the inspector-assigned objects
 * on this installer, and the game settings object is read from disk once as bindings install.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.inapp;
using zaltanix.input;
using zaltanix.localpushnotification;
using zaltanix.video;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.UI.Graph;
using Zaltanix.Frameworks.Assertion.Systems;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.kernel
{
    /// <summary>
    /// The framework's own bindings, installed in the ProjectContext before any scene loads: the kernel and
    /// its settings, the message buses, the local player and its login call, the server settings and clock, the game's
    /// settings (Data/game_settings.json), the input module, analytics, in-apps,
    /// video ads, local notifications, items and the asset, colour and assertion services.
    /// </summary>
    public class KernelInstaller : MonoInstaller
    {
        public KernelSettings settings = new KernelSettings();
        public ServerTimeController serverTimeController;
        public FilteredInputModule inputModule;

        public override void InstallBindings()
        {
            Container.Bind<KernelSettings>().FromInstance(settings);
            Container.Bind<Kernel>().AsSingle();
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
            Container.Bind<IMessageBusGlobalSubscriber>().To<GlobalMessageBus>().AsSingle();
            // Bound with an id, so only injections asking for "localplayer" get this UserModel.
            Container.Bind<UserModel>().WithId("localplayer").AsSingle();
            Container.Bind<CoreServerSettings>().AsSingle();
            // Each Create on the factory builds a new CallLogin with its injections done.
            Container.BindFactory<CallLogin, CallLogin.Factory>();
            // Binds the object assigned in the inspector; if it is unassigned, consumers receive
            // null.
            Container.Bind<ServerTimeController>().FromInstance(serverTimeController);
            // Read once at install; a missing or unreadable file throws here and stops the
            // install.
            Container.Bind<GameSettings>().FromInstance(JsonConvert.DeserializeObject<GameSettings>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "game_settings.json"))));
            Container.Bind<FilteredInputModule>().FromInstance(inputModule);

            Container.Bind<AnalyticsSettings>().AsSingle();
            Container.Bind<GameAnalyticsProvider>().AsSingle();
            Container.Bind<FacebookAnalyticsProvider>().AsSingle();
            Container.Bind<AppsFlyerAnalyticsProvider>().AsSingle();
            Container.Bind<EditorAnalyticsProvider>().AsSingle();
            // The providers are bound by their own types; requests for IAnalyticsProvider get
            // AnalyticsController.
            Container.Bind<IAnalyticsProvider>().To<AnalyticsController>().AsSingle();

            Container.Bind<InAppSystem>().AsSingle();
            Container.Bind<NativeInAppSystem>().AsSingle();
            Container.Bind<VideoAdSystem>().AsSingle();
            // NonLazy builds this system as the install ends, even when nothing injects it.
            Container.Bind<LocalPushNotificationSystem>().AsSingle().NonLazy();
            Container.Bind<ItemSystem>().AsSingle();
            Container.Bind<IAssetProvider>().To<ResourcesAssetProvider>().AsSingle();
            Container.Bind<IColorLibrary>().To<ColorLibrary>().AsSingle();
            Container.Bind<IAssertionSystem>().To<AssertionSystem>().AsSingle();
        }
    }
}
