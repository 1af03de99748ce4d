/*
 * Records where one of the current user's windows stood on this workplace: type, position, size,
 * state, monitor and a surveillance grid, moved to and from MarshalWindowProperties. The static
 * calls read and replace the whole set through the window properties facade. Both are keyed by the
 * current user's Guid together with this client's IP and workplace name, so they must run under
 * the same user and workplace to meet the same records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Client.SystemMaintenance
{
    /// <summary>
    /// Where one window of the current user stood on this workplace (MarshalWindowProperties), so
    /// the next start opens it there again.
    /// </summary>
    public class clWindowProperties : clObject
    {
        public Guid UserGuid { get; set; }
        public WindowType WindowType { get; set; }
        /// <summary>
        /// Position and size are floats copied unchanged; no conversion of units is done here.
        /// </summary>
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>
        /// WindowState is a plain int here, copied as is in both directions.
        /// </summary>
        public int WindowState { get; set; }
        public int MonitorNumber { get; set; }
        /// <summary>
        /// The grid is held twice, by Guid here and as a full object in Surveillance when the
        /// marshal brings one; the two are copied independently.
        /// </summary>
        public Guid SurveillanceGridGuid { get; set; }
        public clSurvGrid Surveillance { get; set; }

        public clWindowProperties()
        {
        }

        public clWindowProperties(MarshalWindowProperties mWindowProperties)
        {
            Guid = mWindowProperties.Guid;
            IsCreated = mWindowProperties.IsCreated;
            IsEdited = mWindowProperties.IsEdited;
            IsDeleted = mWindowProperties.IsDeleted;
            UserGuid = mWindowProperties.UserGuid;
            WindowType = mWindowProperties.WindowType;
            Left = mWindowProperties.Left;
            Top = mWindowProperties.Top;
            Width = mWindowProperties.Width;
            Height = mWindowProperties.Height;
            WindowState = mWindowProperties.WindowState;
            MonitorNumber = mWindowProperties.MonitorNumber;
            SurveillanceGridGuid = mWindowProperties.SurveillanceGridGuid;
            // With no grid in the marshal, Surveillance stays null and only the Guid remains.
            if (mWindowProperties.Surveillance != null)
            {
                Surveillance = new clSurvGrid(mWindowProperties.Surveillance);
            }
        }

        public MarshalWindowProperties CreateMarshal()
        {
            var mWindowProperties = new MarshalWindowProperties
                                        {
                                            Guid = Guid,
                                            IsCreated = IsCreated,
                                            IsEdited = IsEdited,
                                            IsDeleted = IsDeleted,
                                            UserGuid = UserGuid,
                                            WindowType = WindowType,
                                            Left = Left,
                                            Top = Top,
                                            Width = Width,
                                            Height = Height,
                                            WindowState = WindowState,
                                            MonitorNumber = MonitorNumber,
                                            SurveillanceGridGuid = SurveillanceGridGuid
                                        };
            // A null Surveillance leaves the marshal's grid unset, while SurveillanceGridGuid is
            // still sent.
            if (Surveillance != null)
            {
                mWindowProperties.Surveillance = Surveillance.CreateMarshal();
            }
            return mWindowProperties;
        }

        /// <summary>
        /// The windows the current user left open on this workplace.
        /// </summary>
        public static List<clWindowProperties> GetWindowProperties()
        {
            // The current user's Guid is looked up on each call, so a change of user changes which
            // windows come back.
            return ProcessManager.GetWindowProperties()
                .GetWindowProperties(CurrentUserHelper.GetCurrentUserGuid(), ClientParameters.IP, ClientParameters.WorkplaceName)
                .Select(mWindowProperties => new clWindowProperties(mWindowProperties)).ToList();
        }

        /// <summary>
        /// Replaces the current user's windows on this workplace with the given ones.
        /// </summary>
        public static void SaveAll(List<clWindowProperties> windowsProperties)
        {
            // The whole list is sent in one call, under the same user, IP and workplace key that
            // GetWindowProperties reads by.
            ProcessManager.GetWindowProperties()
                .SaveAll(CurrentUserHelper.GetCurrentUserGuid(), ClientParameters.IP, ClientParameters.WorkplaceName,
                         windowsProperties.Select(windowProperties => windowProperties.CreateMarshal()).ToList());
        }
    }
}
