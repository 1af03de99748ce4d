/*
 * Holds fixed Guid identifiers for surveillance menu commands: one static class for the commands
 * of a single cell's context menu and one for commands that act on the whole panel.
 */
using System;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Идентификаторы команд контекстного меню ячейки.
    /// </summary>
    public static class SurveillanceCellCommands
    {
        /// <summary>
        /// Each id is static readonly, so it is parsed once when the class is first used and keeps
        /// the same value for the life of the process. Every value must differ from every other id
        /// in both classes, or two commands would share one identifier.
        /// </summary>
        public static readonly Guid AspectRatio = new Guid("df580d5d-bdda-4e6e-831d-e8641cd538d8");
        public static readonly Guid AspectRatioAllCell = new Guid("812cfc7e-6f3a-4e69-87a9-ac27dfaf6ad8");
        public static readonly Guid AspectRatioOriginal = new Guid("9383c2b0-20aa-451d-b00b-214a164a42cf");
        public static readonly Guid ChangeStreamType = new Guid("c4f812a0-d71b-40f6-8054-87d4447fdce3");
        public static readonly Guid Close = new Guid("fb0320fe-4e8e-4193-abd6-dfc995b7384d");
        public static readonly Guid EnableManualRecording = new Guid("6f76f05c-b858-439b-a217-f98e95387dd9");
        public static readonly Guid ExtraStreamType = new Guid("75a19c83-4557-4069-bd3d-ad47f6e88915");
        public static readonly Guid FastExport = new Guid("1b2d6dcc-1212-475e-b57c-31b1225f1adb");
        public static readonly Guid MainStreamType = new Guid("cd700051-4ef3-4b0d-b779-38c069c25ba0");
        public static readonly Guid MakeSeriesPictures = new Guid("1359bd93-4b64-435f-b2f1-482a402869c4");
        public static readonly Guid OpenArchive = new Guid("767d6e88-1d08-493f-ba10-43cf5a4cbe9d");
        public static readonly Guid OpenDeviceArchive = new Guid("da129a1a-2b83-4069-96f8-b44c25915916");
        public static readonly Guid OpenLocalArchive = new Guid("6828e725-e5f0-437f-a4d3-4a3b2d6d4ab8");
        public static readonly Guid RestartVideo = new Guid("6ad46c20-7e20-47a6-ba67-40da81ab13be");
        public static readonly Guid SettingSeriesPictures = new Guid("78e07335-80b8-4b15-94ba-5f4c859b2b07");
        public static readonly Guid SoundSwitchOn = new Guid("971150f9-ade0-4170-bbca-e56c5f72ddbd");
    }

    /// <summary>
    /// Идентификаторы команд панели (раскладки) видеонаблюдения.
    /// </summary>
    public static class SurveillanceCommands
    {
        /// <summary>
        /// The only panel-wide id, kept apart from the cell ids because it acts on the whole layout
        /// rather than one cell.
        /// </summary>
        public static readonly Guid CloseAll = new Guid("30323fcb-4811-497d-af46-841c8f5eba00");
    }
}
