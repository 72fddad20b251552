namespace Zaltanix.IdleMarket.Quests
{
    /// <summary>
    /// Statistic keys kept per zone, as the quest data names them.
    /// </summary>
    public static class QuestConstants
    {
        public static string GetBuildStatistic(string zoneId)
        {
            return "BUILD_" + zoneId;
        }

        public static string GetReachLevelStatistic(string zoneId)
        {
            return "REACH" + zoneId + "_LEVEL";
        }

        public static string GetAttendedCustomerStatistic(string zoneId)
        {
            return "ATTEND_" + zoneId;
        }
    }
}
