/*
 * A stateless cancel message exposed as one shared instance; the private constructor makes Msg the
 * only BpCancelMsg.
 */
namespace GARVOLIX.MarshalObjects.Tasks.TaskMsg
{
    /// <summary>
    /// Сообщение об отмене основной задачи.
    /// Посылается в том случае, если во время выполнения задачи пришло сообщение, что соединение закрывается.
    /// </summary>
    public class BpCancelMsg : BpMsg
    {
        public static readonly BpCancelMsg Msg = new BpCancelMsg();
        private BpCancelMsg() { }
    }
}
