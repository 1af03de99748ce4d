/*
 * Serializable BpMsg subclass that adds no members of its own.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks.Export.Messages
{
	[Serializable]
	public class ClientExportStartCopyMsg : BpMsg { }
}
