/*
 * Exported through MEF as IRequiredBandwidthProvider, it keeps a fixed table of download and
 * upload speeds per activity key. Summing the entries of the requested activities gives their
 * combined requirement.
 */
using RalnoVan.DraneTo.Cloud.Models;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using RalnoVan.DraneTo.Shared.Interfaces;

namespace RalnoVan.DraneTo.Shared.Providers
{
    [Export(typeof(IRequiredBandwidthProvider))]
    internal class RequiredBandwidthProvider : IRequiredBandwidthProvider
    {
        private Dictionary<string, Bandwidth> Bandwidths = new Dictionary<string, Bandwidth>
        {
            { "email_browsing", new Bandwidth { ItsDownloadSpeed = 1, ItsUploadSpeed = 0.5 } },
            { "music", new Bandwidth { ItsDownloadSpeed = 0.5, ItsUploadSpeed = 0.1 } },
            { "hd_video", new Bandwidth { ItsDownloadSpeed = 5, ItsUploadSpeed = 0.5 } },
            { "4k_video", new Bandwidth { ItsDownloadSpeed = 25, ItsUploadSpeed = 0.5 } },
            { "video_game", new Bandwidth { ItsDownloadSpeed = 3, ItsUploadSpeed = 1 } },
            { "video_chat", new Bandwidth { ItsDownloadSpeed = 1.5, ItsUploadSpeed = 1.5 } }
        };

        /// <summary>
        /// The bandwidth that running the given activities at once needs; null when none of them is known
        /// </summary>
        public Bandwidth GetRequiredBandwidth(List<string> activityKeys)
        {
            // Unknown keys are dropped and duplicates count each time. For example, hd_video,
            // music, hd_video gives download 5+0.5+5=10.5 and upload 0.5+0.1+0.5=1.1. A null list
            // makes Where throw ArgumentNullException.
            List<Bandwidth> required = activityKeys.Where(Bandwidths.ContainsKey).Select(key => Bandwidths[key]).ToList();
            if (required.Count == 0)
            {
                return null;
            }
            return new Bandwidth
            {
                ItsDownloadSpeed = required.Sum(bandwidth => bandwidth.ItsDownloadSpeed),
                ItsUploadSpeed = required.Sum(bandwidth => bandwidth.ItsUploadSpeed)
            };
        }
    }
}
