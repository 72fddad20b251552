using UnityEngine;

namespace Zaltanix.Frameworks.Assertion.Systems
{
    /// <summary>Checks the game's assumptions and logs an error for each one that fails.</summary>
    public class AssertionSystem : IAssertionSystem
    {
        public bool IsNotEqual(object a, object b, string message)
        {
            if (Equals(a, b))
            {
                Debug.LogError(message);
                return false;
            }

            return true;
        }
    }
}
