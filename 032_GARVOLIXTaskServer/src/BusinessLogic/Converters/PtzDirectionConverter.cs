/*
 * Maps pan-tilt-zoom directions both ways between the marshalled PtzDirectionCommand and the SDK
 * PtzDirection. Each member maps to the member of the same name, so applying the two methods one
 * after the other returns the starting value for every listed member.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.SdkEntities.DeviceOriented;

namespace GARVOLIX.TaskServer.BusinessLogic.Converters
{
    /// <summary>
    /// Both methods share the name ConvertTo and are picked by the receiver's type. Adding a member
    /// to either enum needs a matching case in both switches, or conversion of that member throws.
    /// </summary>
    public static class PtzDirectionConverter
    {
        public static PtzDirection ConvertTo(this PtzDirectionCommand command)
        {
            // There are fifteen cases: None, two zoom directions, four plain directions and eight
            // diagonals. Pairs such as UpLeft and LeftUp are separate members, and each maps to
            // its own same-named counterpart, never to the other.
            switch(command)
            {
                case PtzDirectionCommand.None:
                    return PtzDirection.None;
                    
                case PtzDirectionCommand.Up:
                    return PtzDirection.Up;

                case PtzDirectionCommand.UpLeft:
                    return PtzDirection.UpLeft;

                case PtzDirectionCommand.Left:
                    return PtzDirection.Left;

                case PtzDirectionCommand.Down:
                    return PtzDirection.Down;

                case PtzDirectionCommand.DownLeft:
                    return PtzDirection.DownLeft;

                case PtzDirectionCommand.LeftUp:
                    return PtzDirection.LeftUp;

                case PtzDirectionCommand.RigthUp:
                    return PtzDirection.RigthUp;

                case PtzDirectionCommand.LeftDown:
                    return PtzDirection.LeftDown;

                case PtzDirectionCommand.RigthDown:
                    return PtzDirection.RigthDown;

                case PtzDirectionCommand.UpRigth:
                    return PtzDirection.UpRigth;

                case PtzDirectionCommand.DownRigth:
                    return PtzDirection.DownRigth;

                case PtzDirectionCommand.Rigth:
                    return PtzDirection.Rigth;

                case PtzDirectionCommand.ZoomIn:
                    return PtzDirection.ZoomIn;

                case PtzDirectionCommand.ZoomOut:
                    return PtzDirection.ZoomOut;
                    
                // Any value without a case throws NotImplementedException, including an integer
                // cast to the enum that names no member, instead of falling back to None.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Inverse of the method above, with the same fifteen members in the same pairing. For
        /// example, PtzDirection.RigthDown becomes PtzDirectionCommand.RigthDown, which the first
        /// method turns back into PtzDirection.RigthDown.
        /// </summary>
        public static PtzDirectionCommand ConvertTo(this PtzDirection command)
        {
            switch (command)
            {
                case PtzDirection.None:
                    return PtzDirectionCommand.None;

                case PtzDirection.Up:
                    return PtzDirectionCommand.Up;

                case PtzDirection.UpLeft:
                    return PtzDirectionCommand.UpLeft;

                case PtzDirection.Left:
                    return PtzDirectionCommand.Left;

                case PtzDirection.Down:
                    return PtzDirectionCommand.Down;

                case PtzDirection.DownLeft:
                    return PtzDirectionCommand.DownLeft;

                case PtzDirection.LeftUp:
                    return PtzDirectionCommand.LeftUp;

                case PtzDirection.RigthUp:
                    return PtzDirectionCommand.RigthUp;

                case PtzDirection.LeftDown:
                    return PtzDirectionCommand.LeftDown;

                case PtzDirection.RigthDown:
                    return PtzDirectionCommand.RigthDown;

                case PtzDirection.UpRigth:
                    return PtzDirectionCommand.UpRigth;

                case PtzDirection.DownRigth:
                    return PtzDirectionCommand.DownRigth;

                case PtzDirection.Rigth:
                    return PtzDirectionCommand.Rigth;

                case PtzDirection.ZoomIn:
                    return PtzDirectionCommand.ZoomIn;

                case PtzDirection.ZoomOut:
                    return PtzDirectionCommand.ZoomOut;

                // Same rule as the other direction: an unmapped value throws instead of being
                // silently dropped.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
