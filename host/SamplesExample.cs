/*
 * Builds a standalone sample scene around the game's inventory, level and building cells, and
 * editor menus, then drives it with scripted input and prints what it sees. Load creates the
 * kernel's ProjectContext with a second scene and the widgets, runs the SceneContext, and shows a
 * four-slot inventory. Run calls Load first, then performs drags, taps, engine steps and editor
 * button presses in a fixed order, printing after each one. The static properties set by Load are
 * shared state that Slot, Drag and Contents read, so Load must run before any of them.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.game.ui;
using zaltanix.gameeditor;
using zaltanix.input;
using zaltanix.kernel;
using Zenject;

namespace IdleMarket.Host
{
    /// <summary>
    /// `dotnet run --project host -- samples`: the sample UI of src/game in a scene of its own: an InventoryWidget whose
    /// items are moved, swapped and deleted by their own drag handlers and tapped for ItemInfoWidget, a LevelCellView
    /// that enters kernel scene 2, a BuildingCellView that calls back, and the game editor's two test menus.
    /// </summary>
    public static class SamplesExample
    {
        /// <summary>
        /// Used as the scene model's sceneName and as the name registered with SceneManager, so Run
        /// can find the loaded scene through the kernel's current scene.
        /// </summary>
        public const string LevelScene = "Level 2";

        /// <summary>
        /// Set only by Load; Slot and Contents index into it, so calling them before Load fails on
        /// a null reference.
        /// </summary>
        public static InventoryWidget Inventory { get; private set; }
        public static RemoveItemSlotWidget Bin { get; private set; }
        public static LevelCellView LevelCell { get; private set; }
        public static BuildingCellView BuildingCell { get; private set; }

        /// <summary>The kernel's ProjectContext with scene 2, the sample scene with its SceneContext, and a shown
        /// inventory "bag": apple x5, potion x2, an empty slot and a slot for equipment only.</summary>
        public static void Load()
        {
            EngineLoop.Reset();
            Placeholders.Forget();
            // The menus are static: a new run, like a new play session, starts without the old kernel.
            Placeholders.Set(TestUIGameEditorMenu.instance, "kernel", null);

            // The installer's controllers and scene list are filled in before project.Run, so
            // scene 2 is already in the settings when the installer is run.
            ProjectContext project = ProjectContext.Instance;
            var installer = project.gameObject.AddComponent<KernelInstaller>();
            installer.serverTimeController = project.gameObject.AddComponent<ServerTimeController>();
            installer.inputModule = project.gameObject.AddComponent<FilteredInputModule>();
            installer.settings.scenes.Add(new SceneModel { id = 2, sceneName = LevelScene, sceneControllerName = "Level Controller" });
            project.Installers.Add(installer);
            project.Run();
            SceneManager.Register(LevelScene, () => new GameObject("Level Controller"));

            var info = Placeholders.Scene<ItemInfoWidget>("ItemInfo");
            // Each named ItemInfoWidget field gets its own TextMeshPro child, created by Text.
            foreach (string label in new[] { "nameLabel", "typeLabel", "categoriesLabel", "descriptionLabel" })
            {
                Placeholders.Set(info, label, Text(info, label));
            }
            Inventory = Placeholders.Scene<InventoryWidget>("Inventory");
            Inventory.slotPrefab = new GameObject("Slot", typeof(InventorySlotWidget));
            Resources.Register("Samples/Slot", Inventory.slotPrefab);
            // The item prefab's components are added in this order: RectTransform, CanvasGroup,
            // then the item widget.
            Inventory.itemPrefab = Placeholders.Prefab("Samples/Item", typeof(RectTransform), typeof(CanvasGroup), typeof(InventoryItemWidget));
            // The quantity label is a child of the prefab, so each copy Unity instantiates from
            // the prefab gets its own label.
            Inventory.itemPrefab.GetComponent<InventoryItemWidget>().quantityLabel = Text(Inventory.itemPrefab.transform, "quantity");
            Bin = Placeholders.Scene<RemoveItemSlotWidget>("Bin");
            LevelCell = Placeholders.Scene("LevelCell", typeof(LevelCellView), typeof(Button)).GetComponent<LevelCellView>();
            LevelCell.GetComponent<Button>().onClick.AddListener(LevelCell.OnCellViewClick);
            BuildingCell = Placeholders.Scene("BuildingCell", typeof(BuildingCellView), typeof(Button)).GetComponent<BuildingCellView>();
            BuildingCell.GetComponent<Button>().onClick.AddListener(BuildingCell.OnCellViewClick);
            Placeholders.Scene<GameEditor>("GameEditor");
            // Run comes after the widgets and the GameEditor are created, so those objects exist
            // when the SceneContext runs.
            Placeholders.Scene<SceneContext>("SceneContext").Run();
            foreach (GameObject root in SceneManager.GetSceneByName("Init").GetRootGameObjects())
            {
                root.SetActive(true);
            }

            // The bag has four slots: 0 holds apple x5, 1 holds potion x2, 2 is empty, and 3
            // accepts only Equipment. It is added to ItemSystem before the widget is given it.
            var bag = new Inventory("bag", 4);
            bag.SetItem(0, new Item(new ItemStaticModel { id = "apple", categories = { ItemCategory.Resource }, descriptionKey = "item_apple_desc" }, 5));
            bag.SetItem(1, new Item(new ItemStaticModel { id = "potion", categories = { ItemCategory.Consumable } }, 2));
            bag.RestrictSlot(3, ItemCategory.Equipment);
            project.Container.Resolve<ItemSystem>().AddInventory(bag);
            Inventory.SetInventory(bag);
            Inventory.Enable();
        }

        /// <summary>
        /// The index is the same slot position that Contents looks up in the inventory.
        /// </summary>
        public static InventorySlotWidget Slot(int index) => Inventory.slotWidgets[index];

        /// <summary>Drags the item by its own handlers (pointer down, drag, end drag) and drops it over `target`.</summary>
        public static void Drag(InventoryItemWidget item, GameObject target)
        {
            // The same event data goes through all three handler calls, and its position starts at
            // the item's own position.
            var data = new PointerEventData { button = PointerEventData.InputButton.Left, position = item.transform.position };
            ExecuteEvents.ExecuteHierarchy(item.gameObject, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy<IDragHandler>(item.gameObject, data, (h, d) => h.OnDrag((PointerEventData)d));
            // pointerEnter is set only after the drag call, so only the end-drag handler sees the
            // target as the object under the pointer.
            data.pointerEnter = target;
            ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(item.gameObject, data, (h, d) => h.OnEndDrag((PointerEventData)d));
        }

        /// <summary>The slots as the widgets show them; "(bag: ...)" marks a slot whose widget differs from the inventory.</summary>
        public static string Contents() => string.Join(" ", Inventory.slotWidgets.Select((slot, i) =>
        {
            // Both sides go through Describe, so an empty side reads "-". For example, if a widget
            // shows nothing while the bag holds apple x5 in slot 0, the entry reads "[0] - (bag:
            // apple x5)".
            string shown = Describe(slot.itemWidget == null ? null : slot.itemWidget.item), kept = Describe(Inventory.inventory.GetItemBySlotPosition(i));
            return $"[{i}] {shown}" + (shown == kept ? "" : $" (bag: {kept})");
        }));

        /// <summary>
        /// Each step acts on the slots as the previous steps left them. The first drag puts the
        /// apple in slot 2. The potion is then dropped onto it, and the labels expect the potion in
        /// slot 2 and the apple in slot 1 afterwards.
        /// </summary>
        public static void Run(Action<string> print)
        {
            Load();
            print("inventory shown:      " + Contents());
            Drag(Slot(0).itemWidget, Slot(2).gameObject);
            print("apple onto slot 2:    " + Contents());
            Drag(Slot(1).itemWidget, Slot(2).gameObject);
            print("potion onto apple:    " + Contents());
            Drag(Slot(2).itemWidget, Slot(3).gameObject);
            print("potion onto slot 3:   " + Contents() + "  (equipment only: snaps back)");
            Drag(Slot(2).itemWidget, Bin.gameObject);
            print("potion onto the bin:  " + Contents());

            // Slot 1 is the slot the labels expect to hold the apple after the swap.
            EngineLoop.Tap(Slot(1).itemWidget.gameObject);
            ItemInfoWidget info = Inventory.itemInfoWidget;
            print($"tap on apple:         info {info.nameLabel.text} | {info.typeLabel.text} | {info.categoriesLabel.text} | {info.descriptionLabel.text}");
            EngineLoop.Tap(Bin.gameObject);
            // One 0.02-second step runs after the press on the bin, before the info panel's active
            // state is read.
            EngineLoop.Step(0.02f);
            print("a press elsewhere:    info open = " + info.gameObject.activeSelf);

            LevelCell.SetModel(new LevelData { text = "Level 2" });
            EngineLoop.Tap(LevelCell.gameObject);
            // The kernel is resolved from the ProjectContext container, where Load installed it.
            SceneModel scene = ProjectContext.Instance.Container.Resolve<Kernel>().currentScene;
            print($"level cell '{LevelCell.text.text}' clicked: kernel in scene {scene.id}, loaded {SceneManager.GetSceneByName(scene.sceneName).isLoaded}");
            BuildingCell.SetData(new Building("7"));
            BuildingCell.SetCallback(building => print($"building cell '{BuildingCell.text.text}' clicked: callback got building {building.Id}"));
            EngineLoop.Tap(BuildingCell.gameObject);

            // After each button press, two 0.02-second steps run before the current menu and at
            // most six drawn entries are printed.
            foreach (string button in new[] { "TestUI", "TestUI2", "Back" })
            {
                GUILayout.Press(button);
                EngineLoop.Step(0.02f);
                EngineLoop.Step(0.02f);
                // The format ",-8" left-aligns the button name and its colon in eight characters.
                print($"editor, press {button + ":",-8} menu {GameEditor.instance.CurrentMenu.name} | {string.Join(", ", GUILayout.drawn.Take(6))}");
            }
        }

        /// <summary>
        /// A null item reads "-"; otherwise the result is the id and quantity, for example "apple
        /// x5".
        /// </summary>
        private static string Describe(Item item) => item == null ? "-" : $"{item.Id} x{item.Quantity}";

        /// <summary>
        /// SetParent with false keeps the label's local position, rotation and scale under the
        /// owner.
        /// </summary>
        private static TMP_Text Text(Component owner, string name)
        {
            var label = new GameObject(name).AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(owner.transform, false);
            return label;
        }
    }
}
