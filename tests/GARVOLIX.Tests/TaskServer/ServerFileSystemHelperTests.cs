/*
 * Exercises ServerFileSystemHelper.Save against a real temporary directory. Saving with no name
 * creates a numbered "New folder" under the path. Saving with a name renames the folder at the
 * path.
 */
using System;
using System.IO;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class ServerFileSystemHelperTests : IDisposable
    {
        /// <summary>
        /// A unique directory under the temp path for each test instance; the constructor creates
        /// it and Dispose deletes it recursively.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "garvolix-browser-" + Guid.NewGuid().ToString("N"));

        public ServerFileSystemHelperTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Save_WithoutName_MakesNumberedSubfolder_WithName_RenamesFolderAtPath()
        {
            var helper = new ServerFileSystemHelper();

            // No name, so a new subfolder is made inside _dir. The first is "New folder"; the
            // second, with that name taken, becomes "New folder (1)".
            var first = helper.Save(new MarshalFolder { Path = _dir });
            var second = helper.Save(new MarshalFolder { Path = _dir });
            Assert.Equal(Path.Combine(_dir, "New folder"), first.Path);
            Assert.Equal(Path.Combine(_dir, "New folder (1)"), second.Path);

            // With a name, Path is the existing folder itself. It is renamed within the same
            // parent, so the old path no longer exists.
            var renamed = helper.Save(new MarshalFolder { Path = first.Path, Name = "Archive" });
            Assert.Equal(Path.Combine(_dir, "Archive"), renamed.Path);
            Assert.False(Directory.Exists(first.Path));
            Assert.True(Directory.Exists(renamed.Path));
        }
    }
}
