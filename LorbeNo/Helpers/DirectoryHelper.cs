/*
 * Stores objects as JSON text files, either in the platform cache directory for UpdateInfoCache or
 * in the personal documents folder for any type. The public read and write methods only resolve
 * the path and hand off to the private Write and Read, which serialize with Newtonsoft.Json.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using LorbeNo.Models;
using Xamarin.Essentials;

namespace LorbeNo.Helpers
{
    public static class DirectoryHelper
    {
        public static void WriteCache(UpdateInfoCache obj, string fileName)
        {
            string filePath = CacheFilePath(fileName);
            Write(obj, filePath);
        }

        public static UpdateInfoCache ReadCache(string fileName)
        {
            string filePath = CacheFilePath(fileName);
            return Read<UpdateInfoCache>(filePath);
        }

        public static void WritePersonalFolder<T>(T obj, string fileName)
        {
            string filePath = PersonalFilePath(fileName);
            Write(obj, filePath);
        }

        public static T ReadPersonalFolder<T>(string fileName)
        {
            string filePath = PersonalFilePath(fileName);
            return Read<T>(filePath);
        }

        public static string PersonalFilePath(string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
        }

        /// <summary>
        /// The StreamWriter creates or overwrites the file, so each write replaces the whole
        /// previous content, and a newline follows the JSON.
        /// </summary>
        private static void Write<T>(T obj, string filePath)
        {
            var json = JsonConvert.SerializeObject(obj);

            using (var streamWriter = new StreamWriter(filePath))
            {
                streamWriter.WriteLine(json);
            }
        }

        private static T Read<T>(string filePath)
        {
            // A missing file is not an error: the caller gets null for reference types or the
            // type's default value. An empty or whitespace-only file gives the same result.
            if (!File.Exists(filePath))
            {
                return default;
            }

            string json;

            using (var jsonStreamReader = new StreamReader(filePath))
            {
                json = jsonStreamReader.ReadToEnd();
            }

            var obj = default(T);
            if (!string.IsNullOrWhiteSpace(json))
                obj = JsonConvert.DeserializeObject<T>(json);

            return obj;
        }

        private static string CacheFilePath(string fileName)
        {
            return Path.Combine(FileSystem.CacheDirectory, fileName);
        }
    }
}
