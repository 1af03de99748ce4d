using System;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.Client.SurvGrid
{
    /// <summary>
    /// One cell of a surveillance grid: the channel shown at a grid position and how it is shown.
    /// </summary>
    public class clSurvCell : clObject, ICloneable
    {
        public Guid GridGuid { get; set; }
        public int GridPosition { get; set; }
        public Guid ChannelGuid { get; set; }
        public clChannel Channel { get; set; }
        public int SelectedStreamTypeId { get; set; }
        public bool IsSoundSwitchOn { get; set; }
        public bool KeepAspectRatio { get; set; }

        public clSurvCell(Guid gridGuid, int gridPosition, Guid channelGuid)
        {
            GridGuid = gridGuid;
            GridPosition = gridPosition;
            ChannelGuid = channelGuid;
        }

        /// <summary>
        /// The channel is built from the marshal's channel when it came along, else from the
        /// channel Guid alone, so that LoadProperties can fetch it.
        /// </summary>
        public clSurvCell(MarshalSurvCell mSurvCell)
            : this(mSurvCell.GridGuid, mSurvCell.GridPosition, mSurvCell.ChannelGuid)
        {
            Guid = mSurvCell.Guid;
            IsCreated = mSurvCell.IsCreated;
            IsEdited = mSurvCell.IsEdited;
            IsDeleted = mSurvCell.IsDeleted;
            SelectedStreamTypeId = mSurvCell.SelectedStreamTypeId;
            IsSoundSwitchOn = mSurvCell.IsSoundSwitchOn;
            KeepAspectRatio = mSurvCell.KeepAspectRatio;
            Channel = mSurvCell.Channel != null ? new clChannel(mSurvCell.Channel) : new clChannel { Guid = mSurvCell.ChannelGuid };
        }

        public MarshalSurvCell CreateMarshal()
        {
            return new MarshalSurvCell
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           GridGuid = GridGuid,
                           GridPosition = GridPosition,
                           ChannelGuid = ChannelGuid,
                           SelectedStreamTypeId = SelectedStreamTypeId,
                           IsSoundSwitchOn = IsSoundSwitchOn,
                           KeepAspectRatio = KeepAspectRatio
                       };
        }

        /// <summary>
        /// Shallow copy: the channel stays shared.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
