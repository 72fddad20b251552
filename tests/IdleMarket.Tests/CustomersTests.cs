/*
 * Exercises the customer flow of the market through the test host: cars bringing groups, parking
 * places, the people limit, checkout lanes, shop tables, the waiting-zone timeout, shop levelling
 * and walking. Each test starts the scene through StartMarket, usually with car spawning off so
 * that only the groups it creates itself exist. It then either advances the game clock with
 * GameScene.Run or calls MarketSystem and PeopleSystem methods directly, and checks the market
 * model. Events are observed by subscribing to the message bus resolved from the scene container
 * before the clock runs.
 */
using System.Collections.Generic;
using System.Linq;
using IdleMarket.Host;
using Xunit;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.Utils.Audio;
using Zaltanix.Messaging;
using Zaltanix.UnitWalk;

namespace IdleMarket.Tests
{
    public class CustomersTests
    {
        /// <summary>
        /// Starts the test game and returns the scene's MarketSystem. With carSpawning false,
        /// spawning is turned off right after start, so no car arrives on its own while a test
        /// builds its own groups.
        /// </summary>
        private static MarketSystem StartMarket(bool carSpawning = true)
        {
            TestGame.Start(0.1f);
            MarketSystem market = GameScene.Find<MarketSystem>();
            if (!carSpawning)
            {
                market.DisableCarSpawn();
            }
            return market;
        }

        /// <summary>
        /// Highest people id, or -1 when there are no people (DefaultIfEmpty keeps Max from
        /// throwing on an empty sequence). The tests read a rise in this value as a sign that a new
        /// group arrived.
        /// </summary>
        private static int NewestPeopleId(MarketModel model) => model.people.Keys.DefaultIfEmpty(-1).Max();

        [Fact]
        public void ACarBringsAGroupThatIsServedPaysForGroupSizeAndDrivesAway()
        {
            MarketSystem market = StartMarket();
            MarketModel model = market.GetModel();
            // The first car's group (first frame) has two people; at the top of the bigger groups research every
            // later one has four. A group pays the shop's production x its size / 2.
            GameScene.Container.Resolve<PremiumResearchRuntimeModel>().probailityTwoPeopleInside = 1f;
            // The handlers record every MoneyAddedEvent amount in order. Because of ??=, car keeps
            // only the first car that let people out.
            var bus = GameScene.Container.Resolve<IMessageBus>();
            var payments = new List<double>();
            CarController car = null;
            bus.Subscribe<MoneyAddedEvent>(e => payments.Add(((MoneyAddedEvent)e).DeltaAmount));
            bus.Subscribe<PeopleSpawnedFromCarEvent>(e => car ??= ((PeopleSpawnedFromCarEvent)e).Car);
            // Baseline used at the end to check that the payments explain the whole change in
            // money.
            double money = model.money;

            bool eating = false;
            // The callback ORs into eating once per simulated second, so one moment with a playing
            // AmbientSound on any PeopleView is enough. A view without AmbientSound gives null,
            // and null == true is false.
            GameScene.Run(45f, everySecond: _ => eating |= UnityEngine.Object.FindObjectsOfType<PeopleView>()
                .Any(view => view.GetComponentInChildren<AmbientSound>()?.isPlaying == true));

            Assert.True(eating);
            Assert.NotNull(car);
            // After 45 seconds the first car's view is gone, meaning it drove away.
            Assert.Null(car.View);
            Assert.True(model.customersServed >= 1);
            Assert.True(payments.Count >= 2);
            double production = market.GetGeneratorModel("GROCERY").GetCurrentProduction();
            // The first payment is for a group of two: production x 2 / 2, so a production of 5
            // pays 5. Each later payment is for a group of four: 5 x 4 / 2 = 10.
            Assert.Equal(production * 2 / 2, payments[0]);
            Assert.All(payments.Skip(1), amount => Assert.Equal(production * 4 / 2, amount));
            // Final money equals the start plus every recorded payment, to 6 decimals, so no other
            // income arrived during the run.
            Assert.Equal(money + payments.Sum(), model.money, 6);
        }

        [Fact]
        public void ParkingGivesEachPlaceOnceThenUndergroundRefusesWhenFullAndReusesFreedPlaces()
        {
            MarketSystem market = StartMarket(carSpawning: false);
            MarketModel model = market.GetModel();
            // Enough money that none of the nine purchases below is refused.
            model.money = 1e9;
            // Ten parking employees: the largest surface prefab plus six underground places.
            for (int i = 0; i < 9; i++)
            {
                market.BuyEmployeeToGenerator(MarketModel.PARKING);
            }
            ParkingController parking = model.parkingController;
            var view = (ParkingView)parking.View;
            // The number of surface places depends on the prefab in use, so it is read from the
            // view instead of fixed.
            int surface = view.SurfaceAvailableSlotsCount;
            Assert.Equal(6, view.UndergroundAvailableSlotsCount);

            var cars = new List<CarController>();
            // Fills every place one car at a time, checking before each car that a place is still
            // free.
            for (int i = 0; i < surface + 6; i++)
            {
                Assert.True(parking.HasAvailableSlot);
                cars.Add(market.CreateNormalCarWithPeople(2));
            }
            Assert.False(parking.HasAvailableSlot);
            // The first `surface` cars each hold a distinct non-negative surface index.
            Assert.Equal(surface, cars.Take(surface).Select(c => c.Model.parkingSlotIndex).Where(i => i >= 0).Distinct().Count());
            // The remaining six hold underground indices 0..5 exactly once. -9 marks a car that is
            // not underground, so such a car would break the sequence.
            Assert.Equal(Enumerable.Range(0, 6), cars.Skip(surface).Select(c => c.Model.IsParkingSlotUnderground ? c.Model.undergroundParkingSlotIndex : -9).OrderBy(i => i));

            // No place left: the car drives through the parking and is removed with its group.
            CarController passing = market.CreateNormalCarWithPeople(2);
            // Kept to check later that this car's group was removed with it.
            int passengers = passing.Model.peopleInside[0].GetId();
            Assert.False(passing.Model.HasParkingSlot);

            // A car that leaves frees its place for the next one.
            CarController leavingSurface = cars[1], leavingUnder = cars[surface + 2];
            // The indices are read before ExitParking so that the new cars can be compared with
            // them.
            int surfaceSlot = leavingSurface.Model.parkingSlotIndex, underSlot = leavingUnder.Model.undergroundParkingSlotIndex;
            leavingSurface.ExitParking();
            leavingUnder.ExitParking();
            // The next car takes the freed surface place, and the one after it the freed
            // underground place.
            Assert.Equal(surfaceSlot, market.CreateNormalCarWithPeople(2).Model.parkingSlotIndex);
            Assert.Equal(underSlot, market.CreateNormalCarWithPeople(2).Model.undergroundParkingSlotIndex);
            // Both freed places are taken again, so the parking is full once more.
            Assert.False(parking.HasAvailableSlot);

            // Twelve seconds let the car without a place drive through and disappear.
            GameScene.Run(12f);
            Assert.Null(passing.View);
            Assert.False(model.people.ContainsKey(passengers));
        }

        [Fact]
        public void CarsComeOnlyWhileSpawningIsEnabledAndBelowThePeopleLimit()
        {
            MarketSystem market = StartMarket(carSpawning: false);
            MarketModel model = market.GetModel();
            int newest = NewestPeopleId(model);
            // With spawning off, 25 seconds bring no new group.
            GameScene.Run(25f);
            Assert.Equal(newest, NewestPeopleId(model));

            market.EnableCarSpawn();
            // After spawning is enabled, 10.5 seconds are enough for at least one car.
            GameScene.Run(10.5f);
            Assert.True(NewestPeopleId(model) > newest);

            PeopleSystem people = market.PeopleSystem;
            int last = -1;
            // Fills up to the limit by creating groups directly. last keeps the id of the final
            // group so it can be deleted later.
            while (!people.HasReachedMaxPeople)
            {
                last = people.CreateNormalClient(2).GetId();
            }
            // The limit is reached at 400 entries in model.people.
            Assert.Equal(400, model.people.Count);
            // At the limit, creating a group returns null instead of a controller.
            Assert.Null(people.CreateNormalClient(2));
            newest = NewestPeopleId(model);
            // Spawning is on but the limit is reached, so no car comes.
            GameScene.Run(10.5f);
            Assert.Equal(newest, NewestPeopleId(model));

            // One group gone: the next car comes again.
            people.DeletePeople(last);
            GameScene.Run(10.5f);
            Assert.True(NewestPeopleId(model) > newest);
        }

        [Fact]
        public void CheckoutQueueGoesInOrderToTheShortestBuiltLaneWithRoom()
        {
            MarketSystem market = StartMarket(carSpawning: false);
            MarketModel model = market.GetModel();
            model.money = 1e6;
            // CHECKOUT1 starts built. Levelling CHECKOUT2 and CHECKOUT3 builds them, and CHECKOUT4
            // stays unbuilt.
            Assert.True(market.LevelUpGenerator("CHECKOUT2"));
            Assert.True(market.LevelUpGenerator("CHECKOUT3"));
            var lanes = new[] { "CHECKOUT1", "CHECKOUT2", "CHECKOUT3" }.Select(market.GetGeneratorModel).ToArray();
            // Total queue room over the three built lanes.
            int room = lanes.Sum(lane => lane.MaxQueue);

            var ids = new List<int>();
            // Runs to room inclusive, so room + 1 customers are queued, one more than fits.
            for (int i = 0; i <= room; i++)
            {
                ids.Add(market.PeopleSystem.CreateNormalClient(2).GetId());
                market.AddToCheckoutQueue(ids[i]);
                // After five customers, placing gives 2, 2, 1: customers 0–2 go one to each lane,
                // then 3 and 4 go to the first two lanes, whose queues are now the shortest.
                if (i == 4)
                {
                    GameScene.Find<CheckoutSystem>().PlacePeopleOnCheckouts();
                    Assert.Equal(new[] { 2, 2, 1 }, lanes.Select(lane => lane.queueCheckout.Count));
                }
            }
            GameScene.Find<CheckoutSystem>().PlacePeopleOnCheckouts();

            // Each built lane is full and the unbuilt CHECKOUT4 takes no one.
            Assert.All(lanes, lane => Assert.Equal(lane.MaxQueue, lane.queueCheckout.Count));
            Assert.Empty(market.GetGeneratorModel("CHECKOUT4").queueCheckout);
            // The one customer who does not fit stays in the market's checkout queue.
            Assert.Equal(new[] { ids[room] }, model.queueCheckout);
            // Round by round each lane takes the next customer in arrival order.
            Assert.Equal(ids.Take(room), Enumerable.Range(0, room).Select(i => lanes[i % 3].queueCheckout[i / 3].GetId()));
        }

        [Fact]
        public void AShopTakesOnlyWaitingCustomersWhoHaveNotVisitedIt()
        {
            MarketSystem market = StartMarket(carSpawning: false);
            MarketModel model = market.GetModel();
            GeneratorModel grocery = market.GetGeneratorModel("GROCERY");
            PeopleController visited = market.PeopleSystem.CreateNormalClient(2);
            PeopleController fresh = market.PeopleSystem.CreateNormalClient(2);
            // Sets the grocery's bit on this group as already visited.
            visited.MarkHasVisited(grocery.bitId);
            // The visited group is queued first, so arrival order alone would have picked it.
            market.AddToWaitingZoneQueue(visited.GetId());
            market.AddToWaitingZoneQueue(fresh.GetId());

            // After one second only the fresh group sits at a grocery table, and the visited one
            // is still waiting.
            GameScene.Run(1f);
            Assert.Equal(new[] { visited.GetId() }, model.queueNextZone);
            Assert.Equal(new[] { fresh.GetId() }, grocery.occupiedTables.Values);

            // Once served the table is free again, and the visited customer is still not taken.
            GameScene.Run(grocery.TimeToProduce + 1f);
            Assert.Empty(grocery.occupiedTables);
            Assert.Equal(new[] { visited.GetId() }, model.queueNextZone);
        }

        [Fact]
        public void ACustomerVisitsEveryBuiltShopOnceBeforeTheCheckout()
        {
            MarketSystem market = StartMarket();
            MarketModel model = market.GetModel();
            model.money = 500;
            Assert.True(market.LevelUpGenerator("BAKERY"));
            var bus = GameScene.Container.Resolve<IMessageBus>();
            var visitsAtCheckout = new List<(int, int)>();
            bus.Subscribe<PeoplePayInCheckoutEvent>(e =>
            {
                PeopleModel people = ((PeoplePayInCheckoutEvent)e).People.GetModel();
                visitsAtCheckout.Add((people.visitedZonesORed, people.totalVisitedZones));
            });

            GameScene.Run(40f);

            int both = market.GetGeneratorModel("GROCERY").bitId | market.GetGeneratorModel("BAKERY").bitId;
            Assert.NotEmpty(visitsAtCheckout);
            Assert.All(visitsAtCheckout, visits => Assert.Equal((both, 2), visits));
        }

        [Fact]
        public void AWaitingCustomerNoShopTakesGivesUpAfterTheMaximumWait()
        {
            MarketSystem market = StartMarket(carSpawning: false);
            MarketModel model = market.GetModel();
            var grocery = (GeneratorController)market.FindController("GROCERY");
            // Marks each free table with -1 until FindAvailableTable returns null, so the grocery
            // can take no one.
            for (var table = grocery.FindAvailableTable(); table != null; table = grocery.FindAvailableTable())
            {
                grocery.Model.occupiedTables[table.index] = -1;
            }
            PeopleModel group = market.PeopleSystem.CreateNormalClient(2).GetModel();
            market.EnterWaitZone(group.id);

            // Half a second before the maximum wait, the group is still waiting and queued.
            GameScene.Run(MarketConfigurationStaticModel.maxTimeInWaitingZone - 0.5f);
            Assert.Equal(PeopleModel.eStatus.WAITING, group.status);
            Assert.Contains(group.id, model.queueNextZone);

            // Without a car the group walks out of the market.
            GameScene.Run(1f);
            // Half a second past the maximum wait, it leaves for the parking and is out of the
            // queue.
            Assert.Equal(PeopleModel.eStatus.WAY_TO_PARKING, group.status);
            Assert.DoesNotContain(group.id, model.queueNextZone);
        }

        [Fact]
        public void LevellingAShopCostsItsPriceRaisesWhatACustomerPaysAndMovesTheProductLadder()
        {
            MarketSystem market = StartMarket(carSpawning: false);
            MarketModel model = market.GetModel();
            GeneratorModel grocery = market.GetGeneratorModel("GROCERY");
            var changes = new List<int>();
            GameScene.Container.Resolve<IMessageBus>().Subscribe<ShopProductChangedEvent>(e => changes.Add(((ShopProductChangedEvent)e).productIndex));

            // Price 10 x 1.15^level: one coin short is refused and changes nothing.
            double price = 10 * 1.15;
            // One cent short of 10 x 1.15 = 11.5.
            model.money = price - 0.01;
            Assert.False(market.LevelUpGenerator("GROCERY"));
            Assert.Equal(1, grocery.level);
            // The refused purchase leaves money and level untouched.
            Assert.Equal(price - 0.01, model.money, 6);

            model.money = price;
            Assert.True(market.LevelUpGenerator("GROCERY"));
            Assert.Equal(2, grocery.level);
            // The exact price is accepted and leaves nothing.
            Assert.Equal(0, model.money, 6);
            // Production is 5 per level: level 2 gives 10, and no product change is raised.
            Assert.Equal(5 * 2, grocery.GetCurrentProduction(), 6);
            Assert.Empty(changes);

            // Level 25 sells the second product (x2); the evolution and the video power-up multiply it too.
            grocery.level = 24;
            model.money = 10 * System.Math.Pow(1.15, 24);
            Assert.True(market.LevelUpGenerator("GROCERY"));
            Assert.Equal(0, model.money, 6);
            // Level 25 moves the product ladder to index 1.
            Assert.Equal(new[] { 1 }, changes);
            // 5 x 25 = 125, doubled by the second product to 250.
            Assert.Equal(5 * 25 * 2, grocery.GetCurrentProduction(), 6);
            model.evolutionMultiplier = 3;
            // A finish timestamp of int.MaxValue keeps the video power-up active.
            model.finishVideoPowerUpTimestamp = int.MaxValue;
            // 250 x evolution 3 x video 2 = 1500.
            Assert.Equal(5 * 25 * 2 * 3 * 2, grocery.GetCurrentProduction(), 6);
        }

        [Fact]
        public void PeopleWalkAtTheSpeedOfTheirAnimationAndArriveAtOnceWhereTheyStand()
        {
            MarketSystem market = StartMarket(carSpawning: false);
            PeopleController group = market.PeopleSystem.CreateNormalClient(2);
            // Private fields are read through Placeholders.Get by name.
            var view = Placeholders.Get<PeopleView>(group, "_view");

            // Each person walks at the random speed that sets its walk animation's (x0.8 slowest .. x1.2 fastest).
            foreach (Man man in Placeholders.Get<Man[]>(view, "_peopleInGroup").Take(2))
            {
                float min = Placeholders.Get<float>(man, "_minMovementSpeed"), max = Placeholders.Get<float>(man, "_maxMovementSpeed");
                float speed = Placeholders.Get<UnitWalkController>(man, "_walkController").speedForPath;
                var animation = Placeholders.Get<UnityEngine.Animation>(man, "_animation");
                // Maps the speed's position in [min, max] linearly onto an animation speed in
                // [0.8, 1.2]. A speed halfway between min and max gives 1.0.
                Assert.Equal(UnityEngine.Mathf.Lerp(0.8f, 1.2f, (speed - min) / (max - min)), animation[Placeholders.Get<UnityEngine.AnimationClip>(man, "_walkClip").name].speed, 3);
            }

            // Sent where it stands, the group arrives at once.
            group.SetPositionTarget(view.GetManWorldPosition());
            bool arrived = false;
            // The callback runs during the call itself, so arrived is already true when the call
            // returns.
            view.MoveToTargetPosition(() => arrived = true);
            Assert.True(arrived);
        }
    }
}
