/*
 * Tests the sample inventory UI, the level and building cells and the game editor menus as
 * SamplesExample loads them, then the item rules tested directly on ItemSystem and Inventory. Each
 * test starts with EngineLoop.Reset so that no engine state from an earlier test is carried over.
 * The UI tests then call SamplesExample.Load before they touch any slot or cell. Drags and taps go
 * through the helpers, and the checks compare the Inventory model, read with
 * GetItemBySlotPosition, with each slot's widget and its transform parent so that both agree.
 */
using IdleMarket.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.game.ui;
using zaltanix.gameeditor;
using zaltanix.kernel;
using Zenject;

namespace IdleMarket.Tests
{
    /// <summary>The sample UI of src/game as the samples example sets it up, and the item rules under it.</summary>
    public class SamplesTests
    {
        [Fact]
        public void InventoryWidgetsMoveSwapAndDeleteItemsAndShowInfo()
        {
            EngineLoop.Reset();
            SamplesExample.Load();
            Inventory bag = SamplesExample.Inventory.inventory;
            // The checks below assume that slots 0 and 1 start with the apple and potion widgets.
            InventoryItemWidget apple = SamplesExample.Slot(0).itemWidget, potion = SamplesExample.Slot(1).itemWidget;

            // A drop on the empty slot 2 is a move, so slot 0 is cleared in the model and in its
            // widget, and the widget is reparented under slot 2.
            SamplesExample.Drag(apple, SamplesExample.Slot(2).gameObject);
            Assert.Null(bag.GetItemBySlotPosition(0));
            Assert.Null(SamplesExample.Slot(0).itemWidget);
            Assert.Same(apple, SamplesExample.Slot(2).itemWidget);
            Assert.Same(SamplesExample.Slot(2).transform, apple.transform.parent);
            Assert.Same(apple.item, bag.GetItemBySlotPosition(2));

            // A drop on the occupied slot 2 is a swap, so the apple goes back to the potion's old
            // slot 1.
            SamplesExample.Drag(potion, SamplesExample.Slot(2).gameObject);
            Assert.Same(potion, SamplesExample.Slot(2).itemWidget);
            Assert.Same(apple, SamplesExample.Slot(1).itemWidget);
            Assert.Same(apple.item, bag.GetItemBySlotPosition(1));
            Assert.Same(SamplesExample.Slot(1).transform, apple.transform.parent);

            // The drop on slot 3 is expected to be refused, so the potion stays in slot 2 in both
            // the model and the hierarchy.
            SamplesExample.Drag(potion, SamplesExample.Slot(3).gameObject);
            Assert.Same(potion.item, bag.GetItemBySlotPosition(2));
            Assert.Same(SamplesExample.Slot(2).transform, potion.transform.parent);

            // A drop on nothing returns the widget to its own slot.
            SamplesExample.Drag(potion, null);
            Assert.Same(SamplesExample.Slot(2).transform, potion.transform.parent);

            SamplesExample.Drag(potion, SamplesExample.Bin.gameObject);
            // One frame is stepped before the checks because Unity destroys objects at the end of
            // the frame; after that, Unity's overloaded == reports the destroyed widget as null.
            EngineLoop.Step(0.02f);
            Assert.Null(bag.GetItemBySlotPosition(2));
            Assert.Null(SamplesExample.Slot(2).itemWidget);
            Assert.True(potion == null);

            EngineLoop.Tap(apple.gameObject);
            ItemInfoWidget info = SamplesExample.Inventory.itemInfoWidget;
            Assert.True(info.gameObject.activeSelf);
            // The four info labels are joined with spaces: name, type, categories and the
            // description text exactly as shown.
            Assert.Equal("apple Common Resource item_apple_desc",
                $"{info.nameLabel.text} {info.typeLabel.text} {info.categoriesLabel.text} {info.descriptionLabel.text}");
        }

        [Fact]
        public void LevelCellEntersSceneTwoAndBuildingCellCallsBack()
        {
            EngineLoop.Reset();
            SamplesExample.Load();
            Building clicked = null, building = new Building("7");

            // The level cell tap is checked at the end through the kernel's current scene id 2 and
            // the loaded level scene.
            EngineLoop.Tap(SamplesExample.LevelCell.gameObject);
            // SetData and SetCallback come before the tap, and the callback must receive that same
            // Building instance.
            SamplesExample.BuildingCell.SetData(building);
            SamplesExample.BuildingCell.SetCallback(b => clicked = b);
            EngineLoop.Tap(SamplesExample.BuildingCell.gameObject);

            Assert.Equal(2, ProjectContext.Instance.Container.Resolve<Kernel>().currentScene.id);
            Assert.True(SceneManager.GetSceneByName(SamplesExample.LevelScene).isLoaded);
            Assert.Same(building, clicked);
        }

        [Fact]
        public void GameEditorOpensTestMenuThenTestMenuTwoAndGoesBack()
        {
            EngineLoop.Reset();
            SamplesExample.Load();
            var kernel = ProjectContext.Instance.Container.Resolve<Kernel>();
            // Scene 2 is entered straight through the kernel, with null as the second argument, so
            // the editor menus are drawn for it.
            kernel.EnterScene(kernel.settings.GetSceneById(2), null);

            // The press acts on the next step, and GUILayout.drawn records each drawn control as
            // "Kind: text" for the Contains checks.
            GUILayout.Press("TestUI");
            EngineLoop.Step(0.02f);
            Assert.Same(TestUIGameEditorMenu.instance, GameEditor.instance.CurrentMenu);
            Assert.Contains("Label: Level Controller", GUILayout.drawn);

            GUILayout.Press("TestUI2");
            EngineLoop.Step(0.02f);
            // The test advances two frames before it expects the second menu to be current.
            EngineLoop.Step(0.02f);
            Assert.Same(TestUIGameEditorMenu2.instance, GameEditor.instance.CurrentMenu);
            Assert.Contains("Box: Test Settings 2", GUILayout.drawn);

            // Back returns to the menu that opened this one.
            GUILayout.Press("Back");
            EngineLoop.Step(0.02f);
            Assert.Same(TestUIGameEditorMenu.instance, GameEditor.instance.CurrentMenu);
        }

        [Fact]
        public void MoveOrSwapRefusesInvalidAndCategoryRestrictedSlotsAndMovesNothing()
        {
            EngineLoop.Reset();
            var system = new ItemSystem();
            // The bag has three slots, numbered 0 to 2.
            var bag = new Inventory("bag", 3);
            var apple = new Item(new ItemStaticModel { id = "apple", categories = { ItemCategory.Resource } }, 1);
            var sword = new Item(new ItemStaticModel { id = "sword", categories = { ItemCategory.Equipment } }, 1);
            bag.SetItem(0, apple);
            bag.SetItem(1, sword);
            bag.RestrictSlot(1, ItemCategory.Equipment);
            system.AddInventory(bag);

            // Slot 3 is past the end of the bag.
            Assert.Equal(ErrorCodes.ItemsInvalidSlot, system.MoveOrSwap("bag", 0, "bag", 3));
            // Slot 2 is empty, so there is nothing to move.
            Assert.Equal(ErrorCodes.ItemsInvalidSlot, system.MoveOrSwap("bag", 2, "bag", 0));
            // The apple is a Resource, so it cannot enter slot 1, which only takes Equipment.
            Assert.Equal(ErrorCodes.ItemsInvalidSlot, system.MoveOrSwap("bag", 0, "bag", 1));
            // This swap would put the apple into the Equipment-only slot 1, so it is refused as
            // well.
            Assert.Equal(ErrorCodes.ItemsInvalidSlot, system.MoveOrSwap("bag", 1, "bag", 0));
            // An unknown inventory name gives its own error code, not the slot error.
            Assert.Equal(ErrorCodes.ItemsInvalidInventory, system.MoveOrSwap("bag", 0, "chest", 0));
            // None of the refused calls may have moved either item.
            Assert.Same(apple, bag.GetItemBySlotPosition(0));
            Assert.Same(sword, bag.GetItemBySlotPosition(1));
        }

        [Fact]
        public void RemoveTakesOnlyWhatTheSlotHolds()
        {
            EngineLoop.Reset();
            var system = new ItemSystem();
            var bag = new Inventory("bag", 2);
            var apple = new Item(new ItemStaticModel { id = "apple" }, 5);
            bag.SetItem(0, apple);
            system.AddInventory(bag);

            // 6 is more than the 5 held, so the call fails and the quantity stays unchanged.
            Assert.Equal(ErrorCodes.ItemsNotEnoughQuantity, system.Remove("bag", 0, 6));
            // Slot 1 is empty and slot 2 is past the end of a bag of size 2, and both give the
            // slot error.
            Assert.Equal(ErrorCodes.ItemsInvalidSlot, system.Remove("bag", 1, 1));
            Assert.Equal(ErrorCodes.ItemsInvalidSlot, system.Remove("bag", 2, 1));
            Assert.Equal(5, apple.Quantity);
            // A partial remove keeps the same Item in place: 5 - 2 leaves 3.
            Assert.Equal(ErrorCodes.ItemsNone, system.Remove("bag", 0, 2));
            Assert.Same(apple, bag.GetItemBySlotPosition(0));
            Assert.Equal(3, apple.Quantity);
            // Removing the last 3 empties the slot.
            Assert.Equal(ErrorCodes.ItemsNone, system.Remove("bag", 0, 3));
            Assert.Null(bag.GetItemBySlotPosition(0));
        }
    }
}
