/*
 * Holds a bus's unique id and the number of clients it carries; both are fixed at construction.
 */
namespace Zaltanix.IdleMarket.Boosters.Bus
{
	public class BusBoosterModel
	{
		public readonly string Id;
		public readonly int PeopleInsideCount;

		public BusBoosterModel(string id, int peopleInsideCount)
		{
			Id = id;
			PeopleInsideCount = peopleInsideCount;
		}
	}
}
