/*
 * Holds synchronization outcomes: each SynchronizationServerResult records one server's id,
 * display name and success flag, and SynchronizationResult wraps a list of them. Every field is
 * readonly and set only in the constructors.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Tasks.Synchronization
{
    [Serializable]
    public class SynchronizationServerResult
    {
        public readonly string ServerId;
        public readonly string DisplayName;
        public readonly bool IsSuccess;

        public SynchronizationServerResult(string serverId, string displayName, bool isSuccess)
        {
            ServerId = serverId;
            DisplayName = displayName;
            IsSuccess = isSuccess;
        }
    }

    [Serializable]
    public class SynchronizationResult
    {
        /// <summary>
        /// Readonly fixes only the reference: the constructor stores the given list itself, so
        /// items can still be added or removed through it, and null stays null.
        /// </summary>
        public readonly List<SynchronizationServerResult> SynchronizationServerResult;

        public SynchronizationResult(List<SynchronizationServerResult> synchronizationServerResult)
        {
            SynchronizationServerResult = synchronizationServerResult;
        }
    }
}
