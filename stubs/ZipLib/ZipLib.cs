// Stand-in for a third-party zip-archive reader used by Unity games: own code over System.IO.Compression, written from how the game calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Reads entries out of a zip archive on disk (the application package). Entry names are matched
/// ignoring case, a leading '/' and the slash direction.
/// </summary>
public static class ZipLib
{
    /// <summary>The entry's bytes, or null when the archive or the entry cannot be read.</summary>
    public static byte[] ReadFileFromArchive(string archivePath, string fileName)
    {
        try
        {
            using ZipArchive zip = ZipFile.OpenRead(archivePath);
            string wanted = Normalize(fileName);
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                if (!string.Equals(Normalize(entry.FullName), wanted, StringComparison.OrdinalIgnoreCase)) continue;
                using Stream s = entry.Open();
                using MemoryStream m = new MemoryStream();
                s.CopyTo(m);
                return m.ToArray();
            }
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
        catch (InvalidDataException) { }
        catch (ArgumentException) { }
        return null;
    }

    /// <summary>Full entry names of the files directly inside the directory (empty when none or unreadable).</summary>
    public static string[] GetFilesListFromDirectory(string archivePath, string directory)
    {
        List<string> names = new List<string>();
        try
        {
            using ZipArchive zip = ZipFile.OpenRead(archivePath);
            string prefix = Normalize(directory).TrimEnd('/') + "/";
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                string name = Normalize(entry.FullName);
                if (name.Length > prefix.Length && name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                    && name.IndexOf('/', prefix.Length) < 0)
                    names.Add(entry.FullName);
            }
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
        catch (InvalidDataException) { }
        catch (ArgumentException) { }
        return names.ToArray();
    }

    static string Normalize(string path) => (path ?? "").Replace('\\', '/').TrimStart('/');
}
