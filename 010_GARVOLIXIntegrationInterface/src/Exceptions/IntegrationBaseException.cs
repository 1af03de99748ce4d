/*
 * Abstract root of integration errors; each subclass must supply a fixed Code.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public abstract class IntegrationBaseException : System.Exception
    {
        public abstract int Code { get;  }
    }
}
