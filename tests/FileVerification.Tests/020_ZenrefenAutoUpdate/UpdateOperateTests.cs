using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Zenrefen.AutoUpdate.Config;

namespace FileVerification.Tests.AutoUpdate
{
    // One class: the operations share ConfigHelper._baseDirectory, so these must not run in parallel.
    public class UpdateOperateTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own root. The previous base directory is kept and restored in
        /// Dispose.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _oldBase = ConfigHelper._baseDirectory;

        public UpdateOperateTests()
        {
            // Downloaded files wait in TEMP_FOLDERNAME under the base directory until they replace
            // the installed ones.
            Directory.CreateDirectory(Path.Combine(_root, ConstClass.TEMP_FOLDERNAME));
            ConfigHelper._baseDirectory = _root;
        }

        public void Dispose()
        {
            ConfigHelper._baseDirectory = _oldBase;
            Directory.Delete(_root, true);
        }

        private UpdateFileInfo Downloaded(string name, string newText, string oldText)
        {
            File.WriteAllText(Path.Combine(_root, ConstClass.TEMP_FOLDERNAME, name), newText);
            if (oldText != null)
                File.WriteAllText(Path.Combine(_root, name), oldText);
            // A file with no installed copy is marked IsNewFile.
            return new UpdateFileInfo { Name = name, Url = "http://127.0.0.1/" + name, IsNewFile = oldText == null };
        }

        private string Read(string name) => File.ReadAllText(Path.Combine(_root, name));

        [Fact]
        public void DownloadedFilesReplaceTheInstalledOnesAfterBackup()
        {
            var files = new List<UpdateFileInfo> { Downloaded("a.txt", "new", "old"), Downloaded("b.txt", "added", null) };

            // Backup must run before the update, since rollback restores from it.
            Assert.True(BackupOperate.BackUpFile(files));
            Assert.True(UpdateOperate.UpdateFile(files));

            Assert.Equal("new", Read("a.txt"));
            Assert.Equal("added", Read("b.txt"));
            // Only a.txt, which replaced an installed file, can be rolled back. The new b.txt has
            // no backup.
            Assert.Equal(new[] { "a.txt" }, RollBackOperate.GetRollBackFiles().Select(f => f.Name));
        }

        [Fact]
        public void FailedUpdateIsRolledBackFromTheBackup()
        {
            // c.txt is listed but was never downloaded, so replacing it fails after a.txt was replaced.
            var files = new List<UpdateFileInfo> { Downloaded("a.txt", "new", "old"), new UpdateFileInfo { Name = "c.txt", Url = "u", IsNewFile = true } };

            Assert.True(BackupOperate.BackUpFile(files));
            // The update stops with false after a.txt has already been overwritten.
            Assert.False(UpdateOperate.UpdateFile(files));
            foreach (var file in RollBackOperate.GetRollBackFiles())
                RollBackOperate.FileRePlace(file);

            Assert.Equal("old", Read("a.txt"));
        }

        [Fact]
        public void ManifestListsOnlyFilesThatDifferFromTheInstalledOnes()
        {
            File.WriteAllText(Path.Combine(_root, "same.txt"), "same");
            File.WriteAllText(Path.Combine(_root, "changed.txt"), "old");
            // All three entries use the hash of same.txt. changed.txt's content differs, and
            // added.txt does not exist yet.
            string hash = FormatHelper.GetHashCode(Path.Combine(_root, "same.txt"));
            var doc = XDocument.Parse(
                "<AppUpdater><MainVersion>1.0.0.1</MainVersion><ViceVersion>2</ViceVersion><Windows>" +
                "<File Name='same.txt' Url='u' Hash='" + hash + "' />" +
                "<File Name='changed.txt' Url='u' Hash='" + hash + "' />" +
                "<File Name='added.txt' Url='u' Hash='" + hash + "' IsSilence='true' />" +
                "</Windows></AppUpdater>");

            var all = ConfigHelper.GetServerFilesInfo(doc, false).ToDictionary(f => f.Name);
            // With true, only entries marked IsSilence are returned.
            var silent = ConfigHelper.GetServerFilesInfo(doc, true);
            var info = ConfigHelper.GetServerConfig(doc);

            // same.txt is left out because its hash matches the installed file.
            Assert.Equal(new[] { "added.txt", "changed.txt" }, all.Keys.OrderBy(k => k));
            Assert.True(all["added.txt"].IsNewFile);
            Assert.False(all["changed.txt"].IsNewFile);
            Assert.Equal("added.txt", Assert.Single(silent).Name);
            Assert.Equal("1.0.0.1", info.MainVersion);
            Assert.Equal(2, info.ViceVersion);

            // Database scripts are listed in their own section beside the program files.
            var sql = XDocument.Parse("<AppUpdater><Windows/><SQL><File Name='db.sql' Url='u' Hash='h' /></SQL></AppUpdater>");
            Assert.True(Assert.Single(ConfigHelper.GetServerFilesInfo(sql, false)).IsSQLFile);
        }
    }
}
