// A plain stand-in for the game's score server: keeps each device's best round and lists the ten
// best; answers by path, under any folder, whatever host is asked, so a proxy setting can point
// the scripts' addresses at it. Start: --urls http://127.0.0.1:PORT --version N
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

public static class ScoreServer
{
    record Best(string Name, int Record, int Time);

    public static void Main(string[] args) { Build(args).Run(); }

    public static WebApplication Build(string[] args)
    {
        WebApplication app = WebApplication.CreateBuilder(args).Build();
        string version = app.Configuration["version"] ?? "1";
        var best = new Dictionary<string, Best>();

        // A higher record, or the same record in less time, replaces the device's best.
        app.MapPost("/{folder}/setRecord.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            int.TryParse(form["record"], out int record);
            int.TryParse(form["time"], out int time);
            lock (best)
            {
                if (!best.TryGetValue(form["id"], out Best old) || record > old.Record || (record == old.Record && time < old.Time))
                    best[form["id"]] = new Best(form["name"], record, time);
            }
            return "ok";
        });

        // |place|name|record|time|place|…: one leading bar, none trailing, best first.
        app.MapGet("/{folder}/read.php", () =>
        {
            lock (best)
                return string.Concat(best.Values.OrderByDescending(b => b.Record).ThenBy(b => b.Time).Take(10)
                    .Select((b, i) => "|" + (i + 1) + "|" + b.Name + "|" + b.Record + "|" + b.Time));
        });

        app.MapGet("/{folder}/version.txt", () => version);
        return app;
    }
}
