/*
 * Extension that copies a directory tree recursively to a destination path and returns the
 * destination's DirectoryInfo.
 */
using System;
using System.IO;
namespace WelvaRio.Core
{
    public static class Extensions {

        public static DirectoryInfo CopyTo(this DirectoryInfo sourceDir, string destinationPath, bool overwrite = false) {

            var sourcePath = sourceDir.FullName;
            var destination = new DirectoryInfo(destinationPath);
            destination.Create();

            // Each target path is formed by replacing the source full path with destinationPath,
            // so C:\src\a maps to D:\dst\a.
            foreach (var dirPath in Directory.EnumerateDirectories(sourcePath, "*", System.IO.SearchOption.AllDirectories))
                if (!Directory.Exists(dirPath.Replace(sourcePath, destinationPath)))
                    Directory.CreateDirectory(dirPath.Replace(sourcePath, destinationPath));

            foreach (var newPath in Directory.EnumerateFiles(sourcePath, "*", System.IO.SearchOption.AllDirectories))
                File.Copy(newPath, newPath.Replace(sourcePath, destinationPath), overwrite);


            return destination;
        }
    }
} 
