using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using Microsoft.Playwright;
using Xunit;

namespace Evberel.Tests.Jobs;

/// <summary>
/// Starts the stub server (which hosts the client) from its build output on https://127.0.0.1 and a
/// free port, and opens Debian's Chromium headless through Playwright. Builds nothing itself.
/// </summary>
public sealed class ShopFixture : IAsyncLifetime
{
    private Process _server;
    private readonly List<string> _serverOutput = new();
    private IPlaywright _playwright;

    public string BaseUrl { get; private set; }
    public IBrowser Browser { get; private set; }

    /// <summary>
    /// The data file the server was seeded from, for the names a page must show.
    /// </summary>
    public JsonElement ShopData { get; private set; }

    public async Task InitializeAsync()
    {
        var serverDll = typeof(ShopFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(a => a.Key == "ShopServerDll").Value;
        if (!File.Exists(serverDll))
            throw new FileNotFoundException("The stub server is not built.", serverDll);

        var dataFile = Path.Combine(Path.GetDirectoryName(serverDll)!, "shopdata.json");
        using (var document = JsonDocument.Parse(File.ReadAllText(dataFile), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
            ShopData = document.RootElement.Clone();

        BaseUrl = $"https://127.0.0.1:{FreePort()}";
        var start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = Path.GetDirectoryName(serverDll)!,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        start.ArgumentList.Add(serverDll);
        start.ArgumentList.Add("--urls");
        start.ArgumentList.Add(BaseUrl);
        start.Environment["Logging__LogLevel__Default"] = "Warning";
        _server = Process.Start(start)!;
        _server.OutputDataReceived += (_, e) => { lock (_serverOutput) _serverOutput.Add(e.Data); };
        _server.ErrorDataReceived += (_, e) => { lock (_serverOutput) _serverOutput.Add(e.Data); };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();
        await WaitForServer();

        // The program downloads and starts in the browser before a page shows: assertions wait for it.
        Assertions.SetDefaultExpectTimeout(30_000);
        _playwright = await Playwright.CreateAsync();
        Browser = await _playwright.Chromium.LaunchAsync(new BrowserTypeLaunchOptions
        {
            ExecutablePath = "/usr/bin/chromium",
            Headless = true,
            Args = new[]
            {
                "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
                "--disable-background-networking", "--disable-component-update", "--disable-sync"
            }
        });
    }

    /// <summary>
    /// A new page in its own browser context; the program has started when App's first page shows.
    /// </summary>
    public async Task<IPage> OpenAsync(string path)
    {
        var context = await Browser.NewContextAsync(new BrowserNewContextOptions { BaseURL = BaseUrl, IgnoreHTTPSErrors = true, ViewportSize = new ViewportSize { Width = 1280, Height = 900 } });
        var page = await context.NewPageAsync();
        page.SetDefaultTimeout(30_000);
        await page.GotoAsync(path);
        return page;
    }

    /// <summary>
    /// A new page signed in at the sign-in stand-in as the user of that email, which then goes on
    /// to the path.
    /// </summary>
    public async Task<IPage> SignInAsync(string email, string path)
    {
        var page = await OpenAsync("/authentication/login?returnUrl=" + Uri.EscapeDataString(BaseUrl + path));
        await page.GetByLabel("Email address").FillAsync(email);
        await page.GetByRole(AriaRole.Button, new() { Name = "Sign in" }).ClickAsync();
        return page;
    }

    /// <summary>
    /// The program shows neither its unhandled-error bar nor its error boundary's message.
    /// </summary>
    public static async Task ExpectNoErrorAsync(IPage page)
    {
        await Assertions.Expect(page.Locator("#blazor-error-ui")).ToBeHiddenAsync();
        await Assertions.Expect(page.GetByText("Sorry, an unexpected problem has occurred")).ToHaveCountAsync(0);
    }

    public async Task DisposeAsync()
    {
        if (Browser != null)
            await Browser.CloseAsync();
        _playwright?.Dispose();
        if (_server != null && !_server.HasExited)
        {
            _server.Kill(entireProcessTree: true);
            await _server.WaitForExitAsync();
        }
        _server?.Dispose();
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private async Task WaitForServer()
    {
        // The server's certificate is one it made at start.
        using var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator };
        using var http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) };
        var until = DateTime.UtcNow.AddSeconds(60);
        while (DateTime.UtcNow < until)
        {
            if (_server.HasExited)
                break;
            try
            {
                if ((await http.GetAsync(BaseUrl + "/")).IsSuccessStatusCode)
                    return;
            }
            catch (HttpRequestException)
            {
            }
            catch (TaskCanceledException)
            {
            }
            await Task.Delay(250);
        }
        string output;
        lock (_serverOutput) output = string.Join(Environment.NewLine, _serverOutput);
        throw new InvalidOperationException($"The stub server did not answer at {BaseUrl}.{Environment.NewLine}{output}");
    }
}

[CollectionDefinition(Name)]
public class ShopCollection : ICollectionFixture<ShopFixture>
{
    public const string Name = "shop";
}
