/*
 * Callback taking a login id, IP text, port and user pointer.
 */
using System;
using System.Text;

namespace GARVOLIX.SdkWrapper.Dahua
{
    public delegate void FDisConnect( int loginId, StringBuilder ip, int port, IntPtr dwUser );
}
