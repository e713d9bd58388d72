// Stand-in for the analytics server (IUnilyticsLogger's endpoint): prints each event it receives.
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DraneTo.Cloud.Stub.Analytics
{
    /// <summary>
    /// POST /analytics: a JSON event, a JSON array of events or lines of JSON; prints "analytics: {event}" a line each
    /// </summary>
    public static class AnalyticsEndpoints
    {
        #region Methods

        public static void Map(WebApplication app)
        {
            app.MapPost("/analytics", async (HttpRequest request) =>
            {
                string body;
                using (var reader = new StreamReader(request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }

                int count = 0;
                foreach (string line in EventLines(body))
                {
                    Console.WriteLine($"analytics: {line}");
                    count++;
                }
                return Results.Json(new { received = count });
            });
        }

        private static string[] EventLines(string body)
        {
            try
            {
                using (var document = JsonDocument.Parse(body))
                {
                    if (document.RootElement.ValueKind == JsonValueKind.Array)
                    {
                        var lines = new string[document.RootElement.GetArrayLength()];
                        int i = 0;
                        foreach (var element in document.RootElement.EnumerateArray())
                        {
                            lines[i++] = element.GetRawText().ReplaceLineEndings(" ");
                        }
                        return lines;
                    }
                    return new[] { JsonSerializer.Serialize(document.RootElement) };
                }
            }
            catch (JsonException)
            {
                return body.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            }
        }

        #endregion
    }
}
