using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Net.Http.Json;
using Microsoft.AspNetCore.TestHost;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using TrackerDeFavorisApi.Models;

namespace TrackerDeFavorisApi.Tests;

/// <summary>
/// The real Program on a new Base.db, with the OMDb stand-in of stubs/omdb started on a free port:
/// BaseContext opens "Base.db" in the working directory, so the fixture moves into a temporary one first.
/// </summary>
public class ApiFixture : IDisposable
{
    public WebApplicationFactory<Program> Factory { get; }
    private readonly Process omdb;

    public ApiFixture()
    {
        omdb = StartOmdb();
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("api-tests").FullName);
        Environment.SetEnvironmentVariable("JWTKey", "une-cle-de-test-assez-longue-pour-hmac-sha256");
        Environment.SetEnvironmentVariable("APIKey", "test");
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.UseSolutionRelativeContentRoot("TrackerDeFavorisApi").UseUrls("http://127.0.0.1:0"));
        // On Kestrel, so that FavTracker's own HttpClient can reach it too.
        Factory.UseKestrel();
        Address = Factory.CreateClient().BaseAddress!;
    }

    public Uri Address { get; }

    public HttpClient Client(string? token = null)
    {
        HttpClient client = Factory.CreateClient();
        client.DefaultRequestHeaders.Authorization = token == null ? null : new AuthenticationHeaderValue("Bearer", token);
        return client;
    }

    public static BaseContext Database() => new(new DbContextOptions<BaseContext>());

    /// <summary>Registers a new user and answers its id and token; an admin gets its role in the database.</summary>
    public async Task<(int Id, string Token)> SignedIn(string pseudo, bool admin = false)
    {
        HttpClient client = Client();
        UserDto user = (await (await client.PostAsJsonAsync("api/User/register", new UserInfo(pseudo, "motdepasse"))).Content.ReadFromJsonAsync<UserDto>())!;
        if (admin)
        {
            using BaseContext db = Database();
            await db.User.Where(u => u.Id == user.Id).ExecuteUpdateAsync(s => s.SetProperty(u => u.Role, Role.Admin));
        }
        HttpResponseMessage login = await client.PostAsJsonAsync("api/User/login", new UserInfo(pseudo, "motdepasse"));
        return (user.Id, (await login.Content.ReadFromJsonAsync<SessionDto>())!.Token);
    }

    /// <summary>Starts stubs/omdb/omdb.py on a free loopback port and points OmdbUrl at it.</summary>
    public static Process StartOmdb()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Backend.slnx")))
        {
            root = Path.GetDirectoryName(root)!;
        }
        TcpListener free = new(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Process process = Process.Start(new ProcessStartInfo("python3", [Path.Combine(root, "stubs", "omdb", "omdb.py"), port.ToString()]) { RedirectStandardOutput = true })!;
        process.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("OmdbUrl", $"http://127.0.0.1:{port}/");
        return process;
    }

    public virtual void Dispose()
    {
        Factory.Dispose();
        omdb.Kill();
    }
}

/// <summary>What the API's JSON holds of a user (its own classes have no constructor that System.Text.Json can use).</summary>
public record UserDto(int Id, string Pseudo, Role Role);

public record SessionDto(UserDto User, string Token);

[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFixture> { }
