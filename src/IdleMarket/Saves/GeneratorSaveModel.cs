/*
 * Holds the saved state of one generator. The queue size defaults to 4, and the speed, cost and
 * production multipliers default to 1.
 */
namespace Zaltanix.IdleMarket.Saves
{
    public class GeneratorSaveModel
    {
        public string id;
        public string templateId;
        public int level;
        public int productIndex;
        public int employeesBought;
        /// <summary>
        /// Starts at one gifted employee rather than zero.
        /// </summary>
        public int employeesGifted = 1;
        public int researchLevel;
        public float[] employeesTimeLeft;
        public int maxPeopleInQueue = 4;
        public double speedMultiplier = 1d;
        public double costMultiplier = 1d;
        public double productionMultiplier = 1d;
    }
}
