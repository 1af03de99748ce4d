/*
 * Starts and controls retranslator sessions addressed by a RetranslatorId, from online, file or
 * record start info. Each kind has a synchronous Start and a Task-returning StartAsync overload.
 * Sessions can then be stopped, sped up or slowed down, and an online session can switch stream
 * given its old and new info.
 */
using System;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.TaskServer.Retranslator
{
    /// <summary>
    /// Ретранслятор, запускающий сессии проигрывания.
    /// </summary>
    public interface IRetranslatorService : IDisposable
    {
        /// <summary>
        /// Only the online overloads take isTcp, which defaults to true; only this synchronous one
        /// also takes locked, which defaults to false.
        /// </summary>
        StartRetranslatorResult Start(RetranslatorId retranslatorId, MarshalStartOnlineInfo startInfo,
                                      bool isTcp = true,
                                      bool locked = false);

        Task<StartRetranslatorResult> StartAsync(RetranslatorId retranslatorId, MarshalStartOnlineInfo startInfo,
                                                 bool isTcp = true);

        StartRetranslatorResult Start(RetranslatorId retranslatorId, MarshalStartFileInfo startInfo);

        Task<StartRetranslatorResult> StartAsync(RetranslatorId retranslatorId, MarshalStartFileInfo startInfo);

        StartRetranslatorResult Start(RetranslatorId retranslatorId, MarshalStartRecordInfo startInfo);

        Task<StartRetranslatorResult> StartAsync(RetranslatorId retranslatorId, MarshalStartRecordInfo startInfo);

        void Stop(RetranslatorId retranslatorId);

        /// <summary>
        /// Returns void rather than a Task, so callers cannot await its completion.
        /// </summary>
        void StopAsync(RetranslatorId retranslatorId);

        void IncreaseSpeed(RetranslatorId retranslatorId);

        void DecreaseSpeed(RetranslatorId retranslatorId);

        StartRetranslatorResult ChangeStream(RetranslatorId retranslatorId,
                                             MarshalStartOnlineInfo oldOnlineInfo,
                                             MarshalStartOnlineInfo newOnlineInfo);
    }
}
