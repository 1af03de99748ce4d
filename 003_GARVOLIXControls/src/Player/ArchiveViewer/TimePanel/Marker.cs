/*
 * Represents a timeline tick at a given time. The constructor classifies it by the coarsest
 * interval its minute is a multiple of, and the label shows the time in the current culture's long
 * time pattern.
 */
using GARVOLIX.Controls.Surveillance.Helpers;
using System.Drawing;
using System;

namespace GARVOLIX.Controls.Player.ArchiveViewer.TimePanel
{
    public class Marker
    {
        public FrequencyType Type;

        public DateTime Time { get; private set; }

        public string Label
        {
            get
            {
                return Time.ToString("T");
            }
        }

        public Color Color
        {
            get
            {
                return WinformStyleHelper.TimelineMarkerColor;
            }
        }

        /// <summary>
        /// Fixed at 8 for every marker type.
        /// </summary>
        public int Height
        {
            get
            {
                return 8;
            }
        }

        public Marker(DateTime time)
        {
            Time = time;

            // Checks run from coarsest to finest, so each minute gets one type: 12:00 is Hour,
            // 12:30 HalfOfHour, 12:45 ForthOfHour, 12:20 TenMinutes, 12:35 FiveMinutes and 12:07
            // Minute. Seconds are ignored.
            if (time.Minute == 0)
            {
                Type = FrequencyType.Hour;
            }
            else
            {
                if (time.Minute % 30 == 0)
                {
                    Type = FrequencyType.HalfOfHour;
                }
                else
                {
                    if (time.Minute % 15 == 0)
                    {
                        Type = FrequencyType.ForthOfHour;
                    }
                    else
                    {
                        if (time.Minute % 10 == 0)
                        {
                            Type = FrequencyType.TenMinutes;
                        }
                        else
                        {
                            if (time.Minute % 5 == 0)
                            {
                                Type = FrequencyType.FiveMinutes;
                            }
                            else
                            {
                                Type = FrequencyType.Minute;
                            }
                        }
                    }
                }
            }
        }
    }
}
