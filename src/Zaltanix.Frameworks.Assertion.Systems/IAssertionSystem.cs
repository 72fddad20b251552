namespace Zaltanix.Frameworks.Assertion.Systems
{
    public interface IAssertionSystem
    {
        /// <summary>True when a and b differ; otherwise reports the message and returns false.</summary>
        bool IsNotEqual(object a, object b, string message);
    }
}
