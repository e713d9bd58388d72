/*
 * Posts each usage event as JSON to the URL held in the UnilyticsUrl setting. An event is dropped
 * when the send flag is false or the URL is null or empty. A failed post is only written to the
 * debug output, so callers never see an exception from the send.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.UnilyticsLogger.Interfaces;

namespace RalnoVan.UnilyticsLogger.Services
{
    /// <summary>
    /// Sends usage events to the analytics service whose URL is the setting UnilyticsUrl,
    /// while the user has not opted out
    /// </summary>
    [Export(typeof(IUnilyticsLogger))]
    [Export]
    public class UnilyticsLoggerService : IUnilyticsLogger
    {
        public const string URL_SETTING = "UnilyticsUrl";

        /// <summary>
        /// A single HttpClient is shared by every instance, so connections are reused across events
        /// instead of being opened per call.
        /// </summary>
        private static readonly HttpClient itsHttpClient = new HttpClient();

        private readonly IAppSettingsAccessor itsAppSettingsAccessor;

        [ImportingConstructor]
        public UnilyticsLoggerService(IAppSettingsAccessor appSettingsAccessor)
        {
            itsAppSettingsAccessor = appSettingsAccessor;
        }

        /// <summary>
        /// False once the user has opted out of anonymous statistics
        /// </summary>
        public bool ItsSendEventsFlag { get; set; } = true;

        public async Task LogAsync(string eventLabel, Dictionary<string, string> generalInfo = null,
            Dictionary<string, string> extendedAttributes = null, Dictionary<string, string> offeringTermInfo = null)
        {
            // The URL is read again on every call, so a changed setting applies from the next
            // event.
            string url = itsAppSettingsAccessor.ReadDefaultSetting<string>(URL_SETTING);
            if (!ItsSendEventsFlag || string.IsNullOrEmpty(url))
            {
                return;
            }
            // Dictionaries left null are written as JSON null, and the time stamp is taken in UTC
            // when the body is built.
            string body = JsonConvert.SerializeObject(new
            {
                label = eventLabel,
                general = generalInfo,
                extended = extendedAttributes,
                offering = offeringTermInfo,
                time = DateTime.UtcNow
            });
            try
            {
                // The response is disposed without being read and its status is not checked, so an
                // error response is treated the same as success.
                using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
                {
                    (await itsHttpClient.PostAsync(url, content).ConfigureAwait(false)).Dispose();
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine($"UnilyticsLoggerService could not send {eventLabel}: {exception.Message}");
            }
        }
    }
}
