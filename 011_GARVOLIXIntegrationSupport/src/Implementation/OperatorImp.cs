/*
 * Answers operator-workplace queries by projecting client IPs, users and surveillance grids into
 * reply lists. It opens a grid on a client's monitor by raising an OpenWindowEvent through the
 * shared EventHolder.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas.Operator;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.Core.Tasks.Events;

namespace GARVOLIX.IntegrationSupport.Implementation
{
    /// <summary>
    /// Рабочие места операторов: клиенты, пользователи, видеораскладки и открытие раскладки на
    /// мониторе клиента (тем же событием, что и триггер тревоги "открыть окно").
    /// </summary>
    public class OperatorImp : ImplementationBase
    {
        public ClientListOut GetClientList(ClientListIn documentIn, ClientListOut documentOut)
        {
            documentOut.IP = IoCServiceHelper.UserFacade.GetClientIps();

            return documentOut;
        }

        public LoginListOut GetLoginList(LoginListIn documentIn, LoginListOut documentOut)
        {
            // Only the login of each user is returned, in the order GetAll yields them.
            documentOut.Login = IoCServiceHelper.UserFacade.GetAll().Select(user => user.Login).ToList();

            return documentOut;
        }

        public WindowListOut GetWindowList(WindowListIn documentIn, WindowListOut documentOut)
        {
            // Each grid is reduced to its Guid and Name; that Guid is the value OpenWindow expects
            // as GuidWindow.
            documentOut.Window = IoCServiceHelper.SurvGridManager.GetAll()
                .Select(grid => new WindowClient { Guid = grid.Guid, Name = grid.Name })
                .ToList();

            return documentOut;
        }

        /// <summary>
        /// Открывает раскладку GuidWindow на клиенте с адресом IP; пустой Login - для любого
        /// пользователя этого клиента.
        /// </summary>
        public OpenWindowOut OpenWindow(OpenWindowIn documentIn, OpenWindowOut documentOut)
        {
            var survGrid = IoCServiceHelper.SurvGridManager.GetByGuid(documentIn.GuidWindow);
            // An unknown grid Guid is rejected before any event is raised.
            if (survGrid == null)
            {
                throw new SurvGridNotExistException();
            }

            // Always targets exactly one IP. A null or empty Login gives an empty Logins list with
            // IsAllLogin true; otherwise Logins holds that one login and IsAllLogin is false. A
            // missing Monitor becomes monitor number 0.
            var parameters = new MarshalTriggerWindowParameters
            {
                Ips = new List<string> { documentIn.IP },
                Logins = string.IsNullOrEmpty(documentIn.Login) ? new List<string>() : new List<string> { documentIn.Login },
                IsAllLogin = string.IsNullOrEmpty(documentIn.Login),
                Monitor = documentIn.Monitor != null ? documentIn.Monitor.Number : 0
            };

            // The reply is returned as soon as the event is raised; it does not report whether any
            // client showed the grid.
            EventHolder.Instance.RaiseEvent(new OpenWindowEvent(survGrid, parameters));

            return documentOut;
        }
    }
}
