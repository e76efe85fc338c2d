using Network.Common;
using Network.ClientEngine.GameClient.Handlers;

namespace Network.ClientEngine.GameClient.Builder.Handlers
{
    /// <summary>
    /// 11. Абстрактный обработчик события для режима строителя.
    /// </summary>
    abstract class BuilderServerEventHandler : EngineEventHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="subCode">Код подкоманды.</param>
        protected BuilderServerEventHandler(int subCode) : base((int)ServerType.CityBuilderEngine, subCode) 
        { }
    }
}
