using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Zaltanix.IdleMarket.Behaviours;
using Zaltanix.IdleMarket.Boosters.Bus;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Selection;
using Zaltanix.IdleMarket.Shops;
using Zaltanix.IdleMarket.Ticket;
using Zaltanix.IdleMarket.UI.Widgets;
using Zaltanix.IdleMarket.Utils.Audio;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.UnitWalk;

namespace IdleMarket.Host
{
    /// <summary>
    /// The prefabs of the customers' path: people, cars, parking, shops, checkouts and market areas. The points
    /// stand at plain world positions (the area, parking and shops are placed at the origin): the parking lies
    /// south (z -30..-10), the market exit at z -4, the waiting zone at z 0..4, the checkouts east of it and the
    /// shops in a row at z 12.
    /// </summary>
    public static class CustomerPrefabs
    {
        private static readonly string[] Shops = { "grocery", "bakery", "butcher", "fishmonger", "dairy" };

        public static void Register()
        {
            People("PeopleView", typeof(PeopleView));
            People("PeopleVIPView", typeof(PeopleVIPView));
            Car("CarView", typeof(CarView));
            Car("CarVIPView", typeof(CarVIPView));
            Placeholders.Prefab("ParkingController", typeof(ParkingController), typeof(ParkingView));
            GameObject generator = Placeholders.Prefab("GeneratorController", typeof(GeneratorController), typeof(GeneratorView));
            Site(generator.transform, SelectController.eType.ZONE);
            GameObject checkout = Placeholders.Prefab("CheckoutController", typeof(CheckoutController), typeof(GeneratorView));
            Site(checkout.transform, SelectController.eType.CHECKOUT);
            Point(checkout.transform, "Audio", 0f, 0f, typeof(AudioSource));
            Placeholders.Set(checkout.GetComponent<CheckoutController>(), "displacementQueue", new Vector3(0f, 0f, -1.2f));
            Placeholders.Prefab("EmployeeProgressWidget", typeof(RectTransform), typeof(CanvasGroup), typeof(EmployeeProgressWidget))
                .GetComponent<EmployeeProgressWidget>().RaycastCamera = null;
            Placeholders.Prefab("MoneyFeedback", typeof(TextMeshPro));
            Placeholders.Prefab("BusBoosterView", typeof(BusBoosterView), typeof(SplineMovable), typeof(Animator));

            for (int level = 1; level <= 9; level++)
            {
                Parking(level);
            }
            for (int level = 1; level <= Shops.Length; level++)
            {
                Area(level);
            }
            for (int shop = 0; shop < Shops.Length; shop++)
            {
                for (int level = 1; level <= 3; level++)
                {
                    Shop($"Restaurant/shops/{Shops[shop]}_lvl_{level}", -16f + 8f * shop, 12f);
                }
            }
            var checkoutModel = Placeholders.Prefab("Restaurant/checkout/checkout_lvl_1", typeof(GeneratorVisualModel)).GetComponent<GeneratorVisualModel>();
            checkoutModel.pointCustomer = new[] { Point(checkoutModel.transform, "Customer", 0f, -1f) };
            checkoutModel.indexLabel = null;
            Select(checkoutModel.transform, 0f, 0f, SelectController.eType.CHECKOUT, 1.5f, 1.5f);
            Ticket("Restaurant/ticket/ticket_lvl_1");
            Ticket("Restaurant/ticket/ticket_lvl_2");
        }

        /// <summary>A group of up to four people: each Man walks, animates and wears one of the meshes.</summary>
        private static void People(string path, Type view)
        {
            var people = (PeopleView)Placeholders.Prefab(path, view).GetComponent(view);
            Placeholders.Set(people, "_paySounds", new[] { new AudioClip() });
            var sounds = Placeholders.Get<ShopRelatedSounds>(people, "_eatingSounds");
            Placeholders.Set(sounds, "_soundsPerShop", new[] { new ShopRelatedSounds.SoundsPerShop { clips = new List<AudioClip> { new AudioClip() } } });
            var group = Placeholders.Get<Transform>(people, "_groupContainer");
            for (int i = 0; i < 4; i++)
            {
                Transform figure = Point(group, "Man", 0f, 0f, typeof(Man), typeof(UnityEngine.Animation), typeof(MeshFilter), typeof(UnitWalkController));
                var man = figure.GetComponent<Man>();
                Placeholders.Set(man, "_animation", figure.GetComponent<UnityEngine.Animation>());
                Placeholders.Set(man, "_meshFilter", figure.GetComponent<MeshFilter>());
                Placeholders.Set(man, "_walkController", figure.GetComponent<UnitWalkController>());
                Placeholders.Set(man, "_visualMeshes", new[] { new Mesh() });
                Placeholders.Fill(man, figure.gameObject, 0);
            }
        }

        /// <summary>A car; its visual child relays the park events and takes the taps. A VIP car also has a "Glow".</summary>
        private static void Car(string path, Type view)
        {
            GameObject car = Placeholders.Prefab(path, view, typeof(CarMovementView));
            Point(car.transform, "Visual", 0f, 0f, typeof(CarAnimatorBinder), typeof(BoxCollider));
            if (view == typeof(CarVIPView))
            {
                Point(car.transform, "Glow", 0f, 0f).gameObject.SetActive(false);
            }
        }

        /// <summary>Cars come from the west, park in one lane of 2 + 2 * level slots (and underground at level 9) and
        /// leave to the east; people walk from their slot up to the market exit, as do the bus's and the on-foot ones.</summary>
        private static void Parking(int level)
        {
            var model = Placeholders.Prefab("Restaurant/parking/parking_lvl_" + level, typeof(ParkingVisualModel)).GetComponent<ParkingVisualModel>();
            Transform root = model.transform;
            Move(model.CarSpawnPoint, -45f, -30f);
            model.EntryPath = new[] { Point(root, "Entry", -30f, -30f) };
            model.ExitPath = new[] { Point(root, "Exit", 40f, -30f) };
            Move(model.CarDespawnPoint, 50f, -30f);
            Move(model.BusPoint, -10f, -30f);
            Move(model.VipPoint, -15f, -22f);
            Move(model.VipClientPoint, -15f, -19f);
            Point(model.OnFootEntryPathContainer, "Walk", -10f, -26f);
            Point(model.OnFootEntryPathContainer, "Walk", 0f, -10f);
            Point(model.OnFootEntryPathContainer, "Walk", 0f, -6f);
            Transform onFootExit = Point(root, "OnFootExit", 0f, 0f);
            Point(onFootExit, "Walk", 0f, -10f);
            Point(onFootExit, "Walk", -45f, -10f);
            model.OnFootExitPathContainers = new[] { onFootExit };

            var lane = Point(root, "Lane", 0f, 0f, typeof(ParkingLane)).GetComponent<ParkingLane>();
            lane.EntryPath = new[] { Point(root, "LaneEntry", -25f, -20f) };
            lane.ExitPath = new[] { Point(root, "LaneExit", 40f, -20f) };
            lane.Walkway = new[] { Point(root, "Walkway", 0f, -10f), Point(root, "Walkway", 0f, -6f) };
            for (int i = 0; i < 2 + 2 * level; i++)
            {
                Point(lane.transform, "Slot", -20f + 3f * i, -15f, typeof(ParkingSlot));
            }
            Select(root, 30f, -12f, SelectController.eType.PARKING, 4f, 4f);
            if (level == 9)
            {
                // Opened by the parking's employees past 9: cars go down west of the lane, people come up there.
                var under = Point(root, "Underground", 0f, 0f, typeof(ParkingUndergroundLane)).GetComponent<ParkingUndergroundLane>();
                under.EntryPath = new[] { Point(root, "Ramp", -30f, -24f), Point(root, "Park", -36f, -18f) };
                under.ExitPath = new[] { Point(root, "Ramp", -30f, -24f) };
                under.Walkway = new[] { Point(root, "Stairs", -33f, -12f), lane.Walkway[0], lane.Walkway[1] };
            }
        }

        /// <summary>The market area: the exit toward the parking, the waiting zone and the VIP walks.</summary>
        private static void Area(int level)
        {
            var model = Placeholders.Prefab("Restaurant/area/area_lvl_" + level, typeof(MarketVisualModel)).GetComponent<MarketVisualModel>();
            Transform root = model.transform;
            model.exit = Point(root, "Exit", 0f, -4f);
            model.waitZone = Point(root, "WaitZone", 0f, 2f, typeof(BoxCollider)).GetComponent<BoxCollider>();
            model.waitZone.size = new Vector3(8f, 1f, 4f);
            model.pointsVIPGems = new[] { Point(root, "Vip", -6f, 6f), Point(root, "Vip", 6f, 6f) };
            model.pointsVIPShops = model.pointsVIPGems;
        }

        /// <summary>A shop around (x, z): four employees behind four tables of four chairs, a manager and a
        /// waiting place in front.</summary>
        private static void Shop(string path, float x, float z)
        {
            var model = Placeholders.Prefab(path, typeof(GeneratorVisualModel)).GetComponent<GeneratorVisualModel>();
            Transform root = model.transform;
            model.employees = new Transform[4];
            model.tables = new Table[4];
            for (int i = 0; i < 4; i++)
            {
                float tx = x - 3f + 2f * i;
                model.employees[i] = Point(root, "Employee", tx, z + 3f, typeof(UnitWalkController));
                Point(model.employees[i], "Figure", 0f, 0f);
                Table table = model.tables[i] = Point(model.tablesContainer, "Table", tx, z, typeof(Table)).GetComponent<Table>();
                table.entryPoint = Point(table.transform, "Entry", 0f, -1.5f);
                table.chairs = new[] { -0.4f, 0.4f }.SelectMany(cx => new[] { -0.4f, 0.4f }.Select(cz => Point(table.transform, "Chair", cx, cz))).ToArray();
            }
            Move(model.manager, x, z + 5f);
            model.waitingPosition = new[] { Point(root, "Waiting", x, z - 3f) };
            Select(root, x, z, SelectController.eType.ZONE, 6f, 4f);
        }

        /// <summary>The checkouts in a row east of the exit, the queue zone north of them.</summary>
        private static void Ticket(string path)
        {
            var model = Placeholders.Prefab(path, typeof(TicketVisualModel)).GetComponent<TicketVisualModel>();
            Placeholders.Set(model, "_checkoutPoints", Enumerable.Range(0, 8).Select(i => Point(model.transform, "Checkout", 6f + 2f * i, 0f)).ToArray());
            model.checkoutWaitZone = Point(model.transform, "WaitZone", 13f, 5f, typeof(BoxCollider)).GetComponent<BoxCollider>();
            model.checkoutWaitZone.size = new Vector3(6f, 1f, 3f);
        }

        /// <summary>What a tap on the generator selects (SelectSystem): a box over it, above the flat zones.</summary>
        private static void Select(Transform parent, float x, float z, SelectController.eType type, float width, float depth)
        {
            Transform select = Point(parent, "Select", x, z, typeof(BoxCollider), typeof(SelectController));
            select.GetComponent<SelectController>().type = type;
            select.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
            select.GetComponent<BoxCollider>().size = new Vector3(width, 2f, depth);
        }

        /// <summary>A zone's site under its controller (ZoneSite), selectable before the zone is built.</summary>
        private static void Site(Transform controller, SelectController.eType type) =>
            Point(controller, "Site", 0f, 0f, typeof(BoxCollider), typeof(SelectController), typeof(ZoneSite)).GetComponent<SelectController>().type = type;

        /// <summary>A child point at local (x, 0, z), with the given components.</summary>
        private static Transform Point(Transform parent, string name, float x, float z, params Type[] components)
        {
            var point = new GameObject(name);
            point.transform.SetParent(parent, false);
            point.transform.localPosition = new Vector3(x, 0f, z);
            foreach (Type type in components)
            {
                point.AddComponent(type);
            }
            return point.transform;
        }

        private static void Move(Transform point, float x, float z) => point.localPosition = new Vector3(x, 0f, z);
    }
}
