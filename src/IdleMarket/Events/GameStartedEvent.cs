using Zaltanix.Messaging;

namespace Zaltanix.IdleMarket.Events
{
    /// <summary>
    /// Disparado quando um novo jogador inicia o jogo pela primeira vez
    /// </summary>
    public class GameStartedEvent : IMessageBusEvent
    {
    }
}
