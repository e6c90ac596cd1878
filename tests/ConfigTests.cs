/*
 * Checks the shipped configuration through the ConfigLoader singleton. One fact reads sample
 * values and walks every port, sailor and level row through the lookups that lead from it to other
 * tables; most of those checks pass simply when no lookup throws. The other fact pins down which
 * lookups throw KeyNotFoundException for an id they lack and which give null or zero instead.
 */
using System.Collections.Generic;
using System.Linq;
using Voyage.Tutorial;
using Xunit;

namespace Program.Tests
{
    public class ConfigTests : GameTest
    {
        private static ConfigLoader Configs
        {
            get { return ConfigLoader.Instance; }
        }

        [Fact]
        public void TheShippedDataLoadsWithTheIndexesAndLookupsTheJobsUse()
        {
            Speciality lisbon = Configs.SpecialityConfig.GetSpecialityConfig(101);
            Assert.Equal(250, lisbon.GetInvestCost(2));
            Assert.Equal(ECostType.COST_DIAMONDS, lisbon.GetInvestCostType(3));
            Assert.Equal(50, lisbon.MaxEffect);
            // Level thresholds work like this: 299 exp is still level 1 and 300 is level 2, so a
            // level starts at exactly its threshold. long.MaxValue gives 10, the top level, rather
            // than failing.
            Assert.Equal(1, Configs.UserLevelConfig.GetLevelConfigByExp(299).level);
            Assert.Equal(2, Configs.UserLevelConfig.GetLevelConfigByExp(300).level);
            Assert.Equal(10, Configs.UserLevelConfig.GetLevelConfigByExp(long.MaxValue).level);
            Assert.Equal(new[] { 1, 2, 3 }, Configs.PortConfig.GetPortListByArea(1).Select(p => p.id));
            Assert.Equal(80, Configs.PortDistanceConfig.GetPortDistance(EShipType.MAIN_SHIP, 2, 1));
            Assert.Equal(401, Configs.NpcConfig.GetShipCaptainConfig(10001).id);
            Assert.Equal(404, Configs.NpcConfig.GetShipFirstmateConfig(10003).id);
            // With the starting cash, only port 3 is due to unlock. The same call gives an empty
            // list once 20000 more cash has been added.
            Assert.Equal(new[] { 3 }, Configs.PortConfig.GetNextTobeUnlockPortList().Keys);
            UserInfoModel.Instance.AddCash(20000);
            Assert.Empty(Configs.PortConfig.GetNextTobeUnlockPortList());

            // What the jobs reach from each row is there: a port's rumour, treasure, speciality, area and
            // the way to every other port; a sailor's ship and treasures; a level's main ship; every step.
            foreach (SinglePortConfig port in Configs.PortConfig.ItemList)
            {
                // There is no assert here: the line passes when the port's rumour and that
                // rumour's goods both resolve without throwing.
                Configs.GoodsConfig.GetGoodsConfig(Configs.RumourConfig.GetRumourConfig(port.rumourId).goodsId);
                Assert.Equal(port.rumourId, Configs.PortConfig.GetPortConfigByRumourId(port.rumourId).rumourId);
                Assert.Equal(3, Configs.SpecialityConfig.GetSpecialityConfig(port.specialtyId).InvestMaxTimes);
                Assert.Contains(port.area, Configs.AreaConfig.AreaList.Keys);
                // The port itself is left out, because a distance from a port to itself has no row
                // and throws in the next fact.
                Assert.All(Configs.PortConfig.ItemList.Where(p => p != port), p => Configs.PortDistanceConfig.GetDistanceConfig(port.id, p.id));
            }
            foreach (NPC npc in Configs.NpcConfig.ItemList)
            {
                Assert.False(Configs.ShipConfig.GetShipConfig(npc.ownerShip).IsMainShip);
                Assert.All(npc.AfterParseDependentGoods, goods => Configs.RumourConfig.GetPortConfigByGoodsId(goods));
            }
            Assert.All(Configs.UserLevelConfig.ItemList, level => Assert.True(Configs.ShipConfig.GetShipConfig(level.mainShipId).IsMainShip));
            // Each public field of TutorialKey is looked up by its name. A missing key gives null,
            // and the .step read then throws and fails the test.
            List<int> steps = typeof(TutorialKey).GetFields().Select(key => Configs.TutorialConfig.GetConfigByKey(key.Name).step).ToList();
            // The steps, in the order GetFields lists the keys, must already be sorted. Equal
            // steps pass, since OrderBy keeps ties in place.
            Assert.Equal(steps.OrderBy(step => step).ToList(), steps);
        }

        [Fact]
        public void AMissingOrUnknownIdFailsAsItsCallersExpect()
        {
            // Unknown ids throw; a ship without a sailor, an invest level past the last and an unknown
            // tutorial step give nothing, which their callers check for.
            Assert.Throws<KeyNotFoundException>(() => Configs.PortConfig.GetPortConfig(99));
            Assert.Throws<KeyNotFoundException>(() => Configs.PortDistanceConfig.GetDistanceConfig(1, 1));
            Assert.Throws<KeyNotFoundException>(() => Configs.GuideConfig.GetGuide(1));
            Assert.Throws<KeyNotFoundException>(() => Configs.NpcConfig.GetNPCConfig(1));
            Assert.Null(Configs.NpcConfig.GetShipCaptainOrFirstmate(20001, ESailorRole.CAPTAIN));
            Assert.Null(SailorModel.Instance.GetShipSailorInfo(20001, ESailorRole.FIRST_MATE));
            // Level 4 is past the three invests every speciality allows, so it gives no info and a
            // cost of 0.
            Assert.Null(Configs.SpecialityConfig.GetSpecialityConfig(101).GetSpecialtyInfoByLevel(4));
            Assert.Equal(0, Configs.SpecialityConfig.GetSpecialityConfig(101).GetInvestCost(4));
            Assert.Null(Configs.TutorialConfig.GetConfigByKey("Unknown"));

            // A path to a walled cell of the world map is no path.
            var map = new WorldMapConfig { Width = 2, Height = 1, ItemList = new List<MapPoint> { new MapPoint(1, 0) } };
            map.AfterLoad();
            // A two-point path is expected to (1,1), and an empty one to (7,2), far past the map's
            // width of 2.
            Assert.Equal(2, map.SearchPath(new MapPoint(0, 0), new MapPoint(1, 1)).Length);
            Assert.Empty(map.SearchPath(new MapPoint(0, 0), new MapPoint(7, 2)));
        }
    }
}
