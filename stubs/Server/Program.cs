// Stand-in for the app's server: serves the files of its folder (UPDINFO, phones.db) and stores each
// phone-check request it is posted as a file in the folder's requests/.
// Run: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 --root DIR
using System;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

LorbeNo.Server.StandInServer.Build(args).Run();

namespace LorbeNo.Server
{
    public record PhoneCheckRequest(string PhoneNumber, string AdditionalInfo);

    public static class StandInServer
    {
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var root = Path.GetFullPath(builder.Configuration["root"] ?? ".");
            var app = builder.Build();
            app.MapGet("/{name}", (string name) =>
                File.Exists(Path.Combine(root, name)) ? Results.File(Path.Combine(root, name), "application/octet-stream") : Results.NotFound());
            app.MapPost("/requests", (PhoneCheckRequest request) =>
            {
                if (string.IsNullOrWhiteSpace(request.PhoneNumber))
                    return Results.BadRequest("PhoneNumber is required");
                var folder = Directory.CreateDirectory(Path.Combine(root, "requests")).FullName;
                var name = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N")[..8] + ".json";
                File.WriteAllText(Path.Combine(folder, name), JsonSerializer.Serialize(request));
                return Results.Ok();
            });
            return app;
        }
    }
}
