// Stand-in for the shop's server, which cannot be had: hosts the Blazor WebAssembly client and answers its calls from an in-memory store seeded from shopdata.json.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using Evberel.Ecommerce.Server;

var builder = WebApplication.CreateBuilder(args);

// The client's files come from the referenced project's build output (its static web assets),
// in every environment, so that `dotnet Evberel.Ecommerce.Server.dll` serves them too.
builder.WebHost.UseStaticWebAssets();

// MSAL only accepts an https authority, so an https address is served with a certificate for
// 127.0.0.1 and localhost made at start: the browser asks once to accept it.
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = LocalCertificate()));

var dataFile = builder.Configuration["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "shopdata.json");
builder.Services.AddSingleton(new ShopStore(ShopData.Load(dataFile), DateTime.Today));
builder.Services.AddSingleton<SignInAuthority>();
builder.Services.AddSignalR();

var app = builder.Build();

// The client's appsettings.json names the sign-in authority (and MSAL's known authority); it is served
// with this server's own origin, so the authority is the same origin whatever address the server listens on.
app.Use(async (context, next) =>
{
    if (!string.Equals(context.Request.Path.Value, "/appsettings.json", StringComparison.OrdinalIgnoreCase))
    {
        await next();
        return;
    }
    var file = app.Environment.WebRootFileProvider.GetFileInfo("appsettings.json");
    if (!file.Exists)
    {
        await next();
        return;
    }
    await using var stream = file.CreateReadStream();
    var settings = JsonNode.Parse(stream)!;
    var authentication = settings["TraderX.Core.IdentityModule.Client.AzureAdB2C"]?["AzureAdB2CConfiguration"];
    if (authentication?["Authority"] is JsonValue authority && Uri.TryCreate(authority.GetValue<string>(), UriKind.Absolute, out var configured))
    {
        authentication["Authority"] = $"{context.Request.Scheme}://{context.Request.Host}{configured.PathAndQuery}";
        authentication["KnownAuthorities"] = new JsonArray(context.Request.Host.Value);
    }
    context.Response.ContentType = "application/json";
    context.Response.Headers.CacheControl = "no-cache";
    await context.Response.WriteAsync(settings.ToJsonString());
});

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseRouting();

app.MapShopApi();
app.MapCheckoutApi();
app.MapProfileApi();
app.MapContentApi();
app.MapAccountApi();
app.MapOrdersApi();
app.MapClaimProfileApi();
app.MapGuestWaiverApi();
app.MapPaymentApi();
app.MapAccountPaymentApi();
app.MapGuestServicesApi();
app.Services.GetRequiredService<SignInAuthority>().Map(app);
app.MapHub<NotificationHub>(NotificationHub.Path);

// An API call that nothing answers is a 404; every other address is one of the client's pages.
app.MapFallback("/api/{**path}", () => Results.NotFound());
app.MapFallbackToFile("index.html");

app.Run();

static X509Certificate2 LocalCertificate()
{
    using var key = RSA.Create(2048);
    var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var names = new SubjectAlternativeNameBuilder();
    names.AddIpAddress(IPAddress.Loopback);
    names.AddDnsName("localhost");
    request.CertificateExtensions.Add(names.Build());
    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
    using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
}
