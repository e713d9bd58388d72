using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;

namespace RalnoVan.DraneTo.Shared.Services
{
    /// <summary>
    /// Keeps this machine's site maps in sitemaps.json in the data folder
    /// </summary>
    [Export(typeof(ISiteMapService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SiteMapService : ISiteMapService
    {
        private readonly JsonListFile<SiteMap> itsFile = new JsonListFile<SiteMap>("sitemaps.json");

        /// <summary>
        /// An id above every kept site's (and above the time in milliseconds, so ids of removed sites come back rarely)
        /// </summary>
        public long GetNewSiteId()
        {
            // DefaultIfEmpty(0) lets Max work on an empty file.
            long highest = itsFile.Read().Select(map => map.ItsSiteId).DefaultIfEmpty(0).Max();
            // Highest 41 gives the current Unix milliseconds. An id already above the clock gives
            // highest + 1. The id is not reserved until a map with it is written.
            return Math.Max(highest + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }

        /// <summary>
        /// Keeps the map, in place of the one with the same ItsSiteId
        /// </summary>
        public void WriteSiteMap(SiteMap siteMap)
        {
            if (siteMap == null)
            {
                throw new ArgumentNullException(nameof(siteMap));
            }
            // Removing then adding puts the written map at the end of the list.
            itsFile.Update(maps =>
            {
                maps.RemoveAll(map => map.ItsSiteId == siteMap.ItsSiteId);
                maps.Add(siteMap);
            });
        }

        public List<SiteMap> ReadSiteMaps()
        {
            return itsFile.Read();
        }
    }

    /// <summary>
    /// A list kept as JSON in a file of the data folder: $DRANETO_DATA_DIR, else &lt;ApplicationData&gt;/DraneTo
    /// </summary>
    internal class JsonListFile<T>
    {
        public const string DATA_DIR_VARIABLE = "DRANETO_DATA_DIR";

        /// <summary>
        /// This lock is static, so it is shared by every file of the same T, not by files of other
        /// types. It is also taken again inside Update's lock, which Monitor allows.
        /// </summary>
        private static readonly object itsLock = new object();
        private readonly string itsPath;

        public JsonListFile(string fileName)
        {
            // The variable, when set and not blank, wins over the default folder.
            string folder = Environment.GetEnvironmentVariable(DATA_DIR_VARIABLE);
            if (string.IsNullOrWhiteSpace(folder))
            {
                // The Create option makes the application-data folder exist. The DraneTo folder
                // itself is made by Update.
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "DraneTo");
            }
            itsPath = Path.Combine(folder, fileName);
        }

        /// <summary>
        /// The kept items (none when the file is missing or unreadable)
        /// </summary>
        public List<T> Read()
        {
            lock (itsLock)
            {
                try
                {
                    // An empty or "null" file gives an empty list as well.
                    return File.Exists(itsPath) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(itsPath)) ?? new List<T>() : new List<T>();
                }
                catch (JsonException)
                {
                    // Only JSON errors count as an empty list; I/O errors are thrown to the
                    // caller.
                    return new List<T>();
                }
            }
        }

        /// <summary>
        /// Reads the items, changes them and writes them back
        /// </summary>
        public void Update(Action<List<T>> change)
        {
            lock (itsLock)
            {
                List<T> items = Read();
                change(items);
                // The folder may not exist yet, since the first write can come before anything
                // else has made it.
                Directory.CreateDirectory(Path.GetDirectoryName(itsPath));
                string temporary = itsPath + ".tmp";
                // Writing to a side file and then moving it over means a reader sees the old list
                // or the new one, never half a file.
                File.WriteAllText(temporary, JsonConvert.SerializeObject(items, Formatting.Indented));
                File.Move(temporary, itsPath, true);
            }
        }
    }
}
