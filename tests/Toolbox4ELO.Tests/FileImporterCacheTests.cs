using System;
using System.Linq;
using Belveza.FileImporter4ELO.Cache;
using Xunit;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// 006: the import cache keeps folders and files in a database (DevExpress.Xpo stand-in, in memory per connection string).
    /// </summary>
    public class FileImporterCacheTests
    {
        private static string NewConnectionString()
        {
            return "XpoProvider=InMemoryDataStore;Data Source=cache-" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void SavedFoldersAndFilesAreReadBackByKeyFromANewDatabaseObject()
        {
            string connectionString = NewConnectionString();
            DateTime modified = new DateTime(2024, 5, 17, 10, 30, 0);
            int rootId, subId, fileId, otherFileId;

            using (Database db = new Database(connectionString))
            {
                db.Open();
                Folder root = db.Create<Folder>();
                root.FullPath = @"C:\Import";
                root.Name = "Import";
                root.Save();
                Folder sub = db.Create<Folder>();
                sub.FullPath = @"C:\Import\2024";
                sub.Name = "2024";
                sub.ParentFolder = root;
                sub.Save();
                File file = db.Create<File>();
                file.FullPath = @"C:\Import\2024\invoice.pdf";
                file.Name = "invoice.pdf";
                file.ParentFolder = sub;
                file.Size = 123456L;
                file.MD5 = "0cc175b9c0f1b6a831c399e269772661";
                file.LastModified = modified;
                file.Save();
                File other = db.Create<File>();
                other.Name = "readme.txt";
                other.ParentFolder = root;
                other.Save();
                rootId = root.OID; subId = sub.OID; fileId = file.OID; otherFileId = other.OID;
                db.Close();
            }
            Assert.Equal(4, new[] { rootId, subId, fileId, otherFileId }.Distinct().Count());

            using (Database db = new Database(connectionString))
            {
                db.Open();
                File file = db.Read<File>(fileId);
                Assert.Equal("invoice.pdf", file.Name);
                Assert.Equal(@"C:\Import\2024\invoice.pdf", file.FullPath);
                Assert.Equal(123456L, file.Size);
                Assert.Equal("0cc175b9c0f1b6a831c399e269772661", file.MD5);
                Assert.Equal(modified, file.LastModified);
                Assert.Equal("2024", file.ParentFolder.ToString());
                Assert.Same(db.Read<Folder>(subId), file.ParentFolder);
                Assert.Same(db.Read<Folder>(rootId), file.ParentFolder.ParentFolder);
                Assert.Null(db.Read<Folder>(rootId).ParentFolder);
                File other = db.Read<File>(otherFileId);
                Assert.Equal("readme.txt", other.Name);
                Assert.Null(other.LastModified);
                Assert.Same(db.Read<Folder>(rootId), other.ParentFolder);
            }
        }
    }
}
