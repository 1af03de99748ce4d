/*
 * Adds one to an IP address by treating its bytes as a big-endian counter: the byte at index 3 is
 * incremented, and any wrap to zero carries into the byte before it.
 */
using System.Linq;
using System.Net;

namespace GARVOLIX.TaskServer.Retranslator.Listeners.Udp.Helpers
{
    public static class IpAdressExtensions
    {
        public static IPAddress Increment(this IPAddress address)
        {
          var addr =  address.GetAddressBytes();

          // An address made only of 255 bytes has nowhere to carry, so it raises OverflowException
          // instead of wrapping around to zero.
          if (addr.Any(b => b != 255))
          {
              IncrementOctet(addr, 3);

              var res = new IPAddress(addr);

              return res;
          }
            else
          {
              throw new System.OverflowException();
          }

        }

        private static void IncrementOctet(byte[] octets, int octetNumber)
        {
            if (octetNumber >= octets.Length || octetNumber < 0)
                return;

            octets[octetNumber]++;

            if (octets[octetNumber] == 0)
            {
                var prevOctet = octetNumber - 1;
                IncrementOctet(octets, prevOctet);
            }
        }

    }
}
