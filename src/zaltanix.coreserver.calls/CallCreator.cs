using Zenject;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// The factory of a call: each Create() gives a new, injected call.
    /// </summary>
    public class CallCreator<T> : Factory<T> where T : CallBase
    {
    }
}
