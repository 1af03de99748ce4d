/*
 * Defines an exception type that carries no message or extra data.
 */
using System;

namespace GARVOLIX.TaskServer.Retranslator.Exceptions
{
    public class FreeAddressNotFoundException:Exception
    {
        public FreeAddressNotFoundException()
        {
            
        }
    }
}
