/*
 * Keeps a records root directory as a process-wide singleton. It loads the path from a small
 * binary file on first construction and writes it back whenever the path is set. The file name is
 * relative, so it resolves against the current working directory.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented
{
    using System.IO;

    /// <summary>
    /// Класс, который должен задавать корневую папку для приложений, которые его используют.
    /// </summary>
    public sealed class ArchiveSettingsOld : Singleton<ArchiveSettingsOld>
    {
        const string ArchiveSettingsFileName = "archivesettings.bin";

        string _recordsDirectory;
        private ArchiveSettingsOld()
        {
            // Runs once, when Singleton builds the instance through this private constructor.
            RestoreArchiveSettings();
        }

        void RestoreArchiveSettings()
        {
            if (!File.Exists(ArchiveSettingsFileName))
                return;

            string savedRecordsDirectory;
            using (var fs = new FileStream(ArchiveSettingsFileName, FileMode.Open, FileAccess.Read))
            {
                var reader = new BinaryReader(fs);
                savedRecordsDirectory = reader.ReadString();
            }
            // A saved path whose directory no longer exists is discarded, and RecordsDirectory
            // stays null.
            if (Directory.Exists(savedRecordsDirectory))
                _recordsDirectory = savedRecordsDirectory;
        }

        /// <summary>
        /// Корневая директория для записей.
        /// </summary>
        public string RecordsDirectory
        {
            get
            {
                return _recordsDirectory;
            }

            set
            {
                // The directory is created before the path is stored and saved, so a persisted
                // path existed when it was written.
                if (!Directory.Exists(value))
                    Directory.CreateDirectory(value);
                _recordsDirectory = value;
                SaveArchiveSettings();      
            }
        }

        void SaveArchiveSettings()
        {
            using (var ms = new MemoryStream())
            {
                var writer = new BinaryWriter(ms);
                writer.Write(RecordsDirectory);
                writer.Flush();
                var data = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(data, 0, data.Length);
                // FileMode.Create overwrites any earlier file. The bytes are BinaryWriter's
                // length-prefixed string, which ReadString in RestoreArchiveSettings reads back.
                using(var fs = new FileStream(ArchiveSettingsFileName, FileMode.Create))
                {
                    fs.Write(data, 0, data.Length);
                }
            }
        }
    }
}
