using System;
using System.IO;
using Android.App;

namespace LorbeNo.Droid.AssetHandlers
{
    public static class AssetFileHandler
    {
        /// <summary>Copies the asset to the personal folder, unless a file of that name is there already.</summary>
        public static void CopyToPersonalFolder(string fileName)
        {
            var targetPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
            if (File.Exists(targetPath))
                return;

            using (var asset = Application.Context.Assets.Open(fileName))
            using (var target = File.Create(targetPath))
            {
                asset.CopyTo(target);
            }
        }
    }
}
