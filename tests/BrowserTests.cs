/*
 * End-to-end tests that run the example app in a real browser. ExampleApp, an xUnit class fixture
 * shared by all of BrowserTests, picks a free port, starts the prebuilt example with dotnet run,
 * polls until it answers, then launches headless chromium. Each test opens a fresh page through
 * OpenExample, which waits for the app to boot and records console errors, and Dispose fails the
 * test if any were recorded. The tests click, hover, drop files and read element text to check the
 * context menu, icon menu, file input, toggle switch, connexion check and DOM helper.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Playwright;
using static Microsoft.Playwright.Assertions;

namespace com.evrivo.lib.BlazorComponents.Tests;

/// <summary>
/// Starts the example app on a free loopback port, and Debian's chromium to drive it.
/// </summary>
public sealed class ExampleApp : IAsyncLifetime
{
    /// <summary>
    /// Started in InitializeAsync and killed, with its child processes, in DisposeAsync.
    /// </summary>
    private Process? _server;
    private IPlaywright? _playwright;

    public IBrowser Browser { get; private set; } = null!;

    public string Url { get; private set; } = "";

    public async Task InitializeAsync()
    {
        // Port 0 lets the system choose a free port; the listener is stopped before the server
        // starts so the server can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();

        // Walks up from the test output directory to the folder holding the solution file, so the
        // example project is found wherever the tests run from.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "com.evrivo.lib.BlazorComponents.slnx")))
        {
            root = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(root))!;
        }
        // With --no-build the example must already be built.
        _server = Process.Start("dotnet", ["run", "--no-build", "--project", Path.Combine(root, "example"), "--urls", Url]);

        using var http = new HttpClient();
        // EnsureSuccessStatusCode turns an error status into the same exception, so both refused
        // connections and failing responses are retried every 100 ms; after 600 retries, about a
        // minute, the filter lets the exception escape and the fixture fails.
        for (var tries = 0; ; tries++)
        {
            try
            {
                (await http.GetAsync(Url)).EnsureSuccessStatusCode();
                break;
            }
            catch (HttpRequestException) when (tries < 600)
            {
                await Task.Delay(100);
            }
        }

        _playwright = await Playwright.CreateAsync();
        Browser = await _playwright.Chromium.LaunchAsync(new()
        {
            ExecutablePath = "/usr/bin/chromium",
            Headless = true,
            Args = ["--no-sandbox", "--disable-gpu", "--disable-background-networking"]
        });
    }

    public async Task DisposeAsync()
    {
        // The browser closes before Playwright; Kill(true) ends the whole process tree, so the app
        // that dotnet run started stops too.
        await Browser.DisposeAsync();
        _playwright?.Dispose();
        _server?.Kill(true);
    }
}

/// <summary>
/// xUnit builds a new instance per test, so _errors holds one test's errors while ExampleApp is
/// shared by the class.
/// </summary>
public class BrowserTests(ExampleApp app) : IClassFixture<ExampleApp>, IDisposable
{
    private readonly List<string> _errors = [];

    private async Task<IPage> OpenExample()
    {
        var page = await app.Browser.NewPageAsync();
        // Any script or .NET error but the 404 of the missing connexion file fails the test.
        page.Console += (_, message) =>
        {
            if (message.Type == "error" && !message.Text.Contains("404"))
            {
                _errors.Add(message.Text);
            }
        };
        // The hidden state text serves as the sign that the app has rendered.
        await page.GotoAsync(app.Url);
        // The app boots slowly on a busy machine.
        await Expect(page.Locator("#menu-state")).ToHaveTextAsync("hidden", new() { Timeout = 30000 });
        return page;
    }

    /// <summary>
    /// Runs after each test, so console errors fail it even when its assertions passed.
    /// </summary>
    public void Dispose() => Assert.Empty(_errors);

    [Fact]
    public async Task ContextMenuOpensUnderItsContextAndClosesOnAClickOutside()
    {
        var page = await OpenExample();
        await page.ClickAsync("#context", new() { Button = MouseButton.Right });

        await Expect(page.Locator("#menu")).ToBeVisibleAsync();
        await Expect(page.Locator("#menu-state")).ToHaveTextAsync("shown");
        var context = (await page.Locator("#context").BoundingBoxAsync())!;
        var menu = (await page.Locator("#menu").BoundingBoxAsync())!;
        // The menu's top must lie within 2 px of the context's bottom edge, and its left within 2
        // px of the context's left.
        Assert.InRange(menu.Y - (context.Y + context.Height), -2, 2);
        Assert.InRange(menu.X - context.X, -2, 2);

        // A point 300 px right and 200 px down from the menu's corner is used as a click outside
        // it.
        await page.Mouse.ClickAsync(menu.X + 300, menu.Y + 200);
        await Expect(page.Locator("#menu")).ToHaveCountAsync(0);
        await Expect(page.Locator("#menu-state")).ToHaveTextAsync("hidden");

        // The menu opened from code must also close on a click inside it.
        await page.ClickAsync("text=Toggle the menu");
        await page.ClickAsync("#menu");
        await Expect(page.Locator("#menu")).ToHaveCountAsync(0);
    }

    [Fact]
    public async Task RowsIconMenuOpensASubMenuOnHoverAndReadsOutARowClick()
    {
        var page = await OpenExample();
        await page.ClickAsync(".icon-menu-icon-container:has(.fa-bars)");

        await page.HoverAsync(".context-menu-item[title=More]");
        await Expect(page.Locator("[title='Sub A']")).ToBeVisibleAsync();
        // Hovering a sibling item must open its sub menu and remove the first one.
        await page.HoverAsync(".context-menu-item[title=Other]");
        await Expect(page.Locator("[title='Sub C']")).ToBeVisibleAsync();
        await Expect(page.Locator("[title='Sub A']")).ToHaveCountAsync(0);

        await page.ClickAsync("[title='Sub C']");
        await Expect(page.Locator("#last-row")).ToHaveTextAsync("Sub C");
    }

    [Fact]
    public async Task FileInputLoadsThroughItsDialogAndADropAndItsDeleteIconClears()
    {
        var page = await OpenExample();
        // Catches the dialog the button opens, so files are set without a native window.
        var chooser = await page.RunAndWaitForFileChooserAsync(() => page.ClickAsync(".file-input button"));
        await chooser.SetFilesAsync(new FilePayload { Name = "hello.txt", MimeType = "text/plain", Buffer = "hello"u8.ToArray() });
        await Expect(page.Locator("#file-name")).ToHaveTextAsync("hello.txt");
        // The expected text is the Base64 of the bytes written above.
        await Expect(page.Locator("#file-base64")).ToHaveTextAsync("aGVsbG8=");
        await Expect(page.Locator(".filename")).ToHaveTextAsync("hello.txt");

        // Builds a DataTransfer holding one JSON file inside the page, then dispatches a drop
        // event carrying it on the input.
        var dropped = await page.EvaluateHandleAsync("""
            () => {
                const transfer = new DataTransfer();
                transfer.items.add(new File(['{"a":1}'], "drop.json", { type: "application/json" }));
                return transfer;
            }
            """);
        await page.DispatchEventAsync(".file-input", "drop", new { dataTransfer = dropped });
        await Expect(page.Locator("#file-name")).ToHaveTextAsync("drop.json");
        await Expect(page.Locator("#file-base64")).ToHaveTextAsync("eyJhIjoxfQ==");

        await page.ClickAsync(".file-input .fa-times");
        await Expect(page.Locator("#file-name")).ToBeEmptyAsync();
        await Expect(page.Locator("#file-base64")).ToBeEmptyAsync();
    }

    [Fact]
    public async Task ToggleSwitchFlipsOnAClickUnlessReadOnly()
    {
        var page = await OpenExample();
        // A click flips the value to True and shows the baloonf element.
        await page.ClickAsync(".toggle");
        await Expect(page.Locator("#toggle-value")).ToHaveTextAsync("True");
        await Expect(page.Locator(".toggle .baloonf")).ToBeVisibleAsync();

        // The read-only toggle keeps its toggle-enabled class and the value stays True after a
        // click.
        await page.ClickAsync(".toggle-readonly");
        await Expect(page.Locator(".toggle-readonly")).ToHaveClassAsync(new System.Text.RegularExpressions.Regex("toggle-enabled"));
        await Expect(page.Locator("#toggle-value")).ToHaveTextAsync("True");
    }

    [Fact]
    public async Task EnsureConnexionConnectsOrEndsInError()
    {
        var page = await OpenExample();
        // The missing address is the one whose 404 OpenExample ignores.
        await Expect(page.Locator("#connexion")).ToHaveTextAsync("connected");
        await Expect(page.Locator("#missing")).ToHaveTextAsync("error");
    }

    [Fact]
    public async Task DomHelperReadsAndWritesAnElement()
    {
        var page = await OpenExample();
        await page.ClickAsync("text=Read");
        await Expect(page.Locator("#dom-read")).ToHaveTextAsync("Initial content");

        // Write sets markup, so the next Read returns the tags as text.
        await page.ClickAsync("text=Write");
        await Expect(page.Locator("#dom-target b")).ToHaveTextAsync("Written");
        await Task.Delay(300); // the Read button's ReactivationDelay
        await page.ClickAsync("text=Read");
        await Expect(page.Locator("#dom-read")).ToHaveTextAsync("<b>Written</b>");
    }
}
