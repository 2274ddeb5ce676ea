// Stub server: stands in for the servers that the installer calls - the component API with its downloads,
// the vendor REST service (sign-in, support mail) and the public-IP service.
// Start: dotnet StubServer.dll --urls http://127.0.0.1:5080 [data folder]   (default data folder: stubs/data)
// Data folder: components.json, users.json, files/ (a file, or a folder that is zipped on request), outbox.txt.
using System.IO.Compression;
using System.Text.Json.Nodes;

var hostArgs = new List<string>();
string dataDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../data"));
for (int i = 0; i < args.Length; i++)
{
    if (args[i].StartsWith("--"))
    {
        hostArgs.Add(args[i]);
        if (i + 1 < args.Length) hostArgs.Add(args[++i]);
    }
    else
    {
        dataDir = Path.GetFullPath(args[i]);
    }
}

var app = WebApplication.Create(hostArgs.ToArray());
Console.WriteLine("Serving data from " + dataDir);

JsonArray Read(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, name))).AsArray();

JsonNode FindComponent(string name, string types) => Read("components.json")
    .FirstOrDefault(c => (string)c["name"] == name && (types == null || (string)c["types"] == types));

app.MapGet("/api/InstallerApps/components", (string types) =>
    Results.Json(Read("components.json").Where(c => types == null || (string)c["types"] == types)));

app.MapGet("/api/InstallerApps/components/{name}", (string name, string types) =>
    FindComponent(name, types) is JsonNode component ? Results.Json(component) : Results.NotFound());

app.MapGet("/api/InstallerApps/components/{name}/download-url", (HttpRequest request, string name, string types) =>
{
    JsonNode component = FindComponent(name, types);
    if (component == null) return Results.NotFound();
    string fileName = (string)component["fileName"];
    return Results.Json(new
    {
        name,
        version = (string)component["version"],
        fileName,
        downloadUrl = request.Scheme + "://" + request.Host + "/files/" + Uri.EscapeDataString(fileName),
        expiresAtUtc = DateTime.UtcNow.AddHours(1)
    });
});

app.MapGet("/files/{fileName}", (string fileName) =>
{
    string file = Path.Combine(dataDir, "files", fileName);
    if (File.Exists(file)) return Results.File(file, "application/octet-stream");
    string folder = file.EndsWith(".zip") ? file.Substring(0, file.Length - 4) : null;
    if (folder == null || !Directory.Exists(folder)) return Results.NotFound();
    var zip = new MemoryStream();
    ZipFile.CreateFromDirectory(folder, zip);
    return Results.File(zip.ToArray(), "application/zip", fileName);
});

app.MapPost("/api/Project/Login", (string email, string password) =>
{
    JsonNode user = Read("users.json").FirstOrDefault(u =>
        string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase) && (string)u["password"] == password);
    return user == null
        ? Results.Text("Invalid email or password.", statusCode: 401)
        : Results.Json(new JsonArray(user["user"].DeepClone()));
});

app.MapPost("/api/Project/SendEmailtosupport", (string toEmail, string subject, string body) =>
{
    string mail = "To: " + toEmail + "\nSubject: " + subject + "\n\n" + body + "\n----\n";
    Console.WriteLine(mail);
    File.AppendAllText(Path.Combine(dataDir, "outbox.txt"), mail);
    return Results.Ok();
});

app.MapGet("/ip", (HttpContext context) => context.Connection.RemoteIpAddress.ToString());

app.Run();
