using System;
using System.Windows.Forms;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.ViewModels.Configs.ConfigClient;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.Hotkeys
{
    /// <summary>
    /// Горячие клавиши ячейки видеонаблюдения: клавиша ручной записи и клавиша серии снимков, как
    /// их задают настройки клиента (по умолчанию пробел и левый Shift, как в настройке горячих
    /// клавиш).
    /// </summary>
    public static class MatchingHotkeysHelper
    {
        /// <summary>
        /// Название клавиши ручной записи (описание пункта меню).
        /// </summary>
        public static string MatchingForRecording()
        {
            return GetHotKey(AppSettingConstants.HotKeyForRecord, HotKeysForCellVideo.Space).ToString();
        }

        /// <summary>
        /// Название клавиши серии снимков (описание пункта меню).
        /// </summary>
        public static string MatchingForScreenshot()
        {
            return GetHotKey(AppSettingConstants.HotKeyForScreenshot, HotKeysForCellVideo.LeftShift).ToString();
        }

        /// <summary>
        /// Runs what the pressed key stands for on the selected cell: the recording key switches
        /// manual recording on or off, the screenshot key takes a series of pictures. The key code
        /// of a key press does not tell left from right Shift/Ctrl, so either side matches.
        /// </summary>
        public static void Matching(ISurveillanceCellController controller, Keys keyCode)
        {
            if (controller == null)
                return;

            if (IsKey(GetHotKey(AppSettingConstants.HotKeyForRecord, HotKeysForCellVideo.Space), keyCode))
            {
                if (controller.IsManualRecord)
                    controller.StopRecord();
                else
                    controller.StartRecord();
            }
            else if (IsKey(GetHotKey(AppSettingConstants.HotKeyForScreenshot, HotKeysForCellVideo.LeftShift), keyCode))
            {
                controller.SaveSnapshot();
            }
        }

        private static HotKeysForCellVideo GetHotKey(AppSettingConstants setting, HotKeysForCellVideo defaultKey)
        {
            var value = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(setting);
            HotKeysForCellVideo key;
            return !string.IsNullOrEmpty(value) && Enum.TryParse(value, out key) ? key : defaultKey;
        }

        private static bool IsKey(HotKeysForCellVideo hotKey, Keys keyCode)
        {
            switch (hotKey)
            {
                case HotKeysForCellVideo.LeftShift:
                case HotKeysForCellVideo.RightShift:
                    return keyCode == Keys.ShiftKey || keyCode == Keys.LShiftKey || keyCode == Keys.RShiftKey;
                case HotKeysForCellVideo.LeftCtrl:
                case HotKeysForCellVideo.RightCtrl:
                    return keyCode == Keys.ControlKey || keyCode == Keys.LControlKey || keyCode == Keys.RControlKey;
                case HotKeysForCellVideo.Space:
                    return keyCode == Keys.Space;
                case HotKeysForCellVideo.Enter:
                    return keyCode == Keys.Enter;
                default:
                    return false;
            }
        }
    }
}
