/*
 * Renders a single-file picker: a clickable file-name area, a hidden InputFile opened through a
 * JavaScript module, a progress bar while loading, and a delete icon. A chosen file must pass
 * size, Disabled and extension checks in OnFileUpload. LoadFile then copies it into a
 * MemoryStream, while UpdateProgress polls the source stream's position to drive the bar. Results
 * reach the parent through the two-way parameters FileName, Stream and FileBase64, each written
 * via a Bound property that also raises its Changed callback. One CancellationTokenSource is
 * replaced per load, so a new file, a delete or disposal cancels the running load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using com.evrivo.lib.BlazorComponents.Components.Buttons;
using com.evrivo.lib.BlazorComponents.Components.Display;
using com.evrivo.lib.BlazorComponents.Helpers;
using com.evrivo.lib.BlazorComponents.Models.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
namespace com.evrivo.lib.BlazorComponents.Components.Inputs;

public class FileInput : ComponentBase, IAsyncDisposable
{
    #region Properties
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Parameter]
    public string Label { get; set; } = null!;

    [Parameter]
    public string Accept { get; set; } = "*";

    /// <summary>
    /// 5242880 bytes is 5 × 1024 × 1024. The same limit is passed to OpenReadStream.
    /// </summary>
    [Parameter]
    public long MaximumFileSize { get; set; } = 5242880;

    /// <summary>
    /// Updates the local parameter and then notifies the parent. The returned task is not awaited,
    /// so the setter returns before the parent's handler finishes.
    /// </summary>
    private string BoundFileName
    {
        get => FileName;
        set
        {
            FileName = value;
            FileNameChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public string FileName { get; set; } = null!;

    [Parameter]
    public EventCallback<string> FileNameChanged { get; set; }

    private Stream BoundStream
    {
        get => Stream;
        set
        {
            Stream = value;
            StreamChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public Stream Stream { get; set; } = null!;

    [Parameter]
    public EventCallback<Stream> StreamChanged { get; set; }

    public string BoundFileBase64
    {
        get => FileBase64;
        set
        {
            FileBase64 = value;
            FileBase64Changed.InvokeAsync(value);
        }
    }

    [Parameter]
    public string FileBase64 { get; set; } = null!;

    [Parameter]
    public EventCallback<string> FileBase64Changed { get; set; }

    [Parameter]
    public bool ReadBase64 { get; set; } = false;

    [Parameter]
    public bool AllowNull { get; set; } = true;

    [Parameter]
    public string Style { get; set; } = null!;

    [Parameter]
    public string Class { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public EventCallback OnFileLoadStart { get; set; } = EventCallback.Empty;

    [Parameter]
    public EventCallback OnFileLoadEnd { get; set; } = EventCallback.Empty;

    /// <summary>
    /// Per-instance random ids let the JS click handler link the visible button to the hidden
    /// input, and let ShowFilesDialog target that input without clashing with other FileInputs on
    /// the page.
    /// </summary>
    private readonly string _buttonId = Guid.NewGuid().ToString();
    private readonly string _inputFileid = Guid.NewGuid().ToString();

    /// <summary>
    /// Replaced at the start of each load after the previous one is cancelled, so only the newest
    /// load holds a live token.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = new();
    private Task _loadingTask = Task.CompletedTask;

    private IJSObjectReference? _containerInstance;
    private ElementReference? _containerElement;

    private IJSObjectReference Module { get; set; } = null!;
    private const string JavascriptFile = "./_content/com.evrivo.lib.BlazorComponents/Components/Inputs/FileInput.razor.js";

    private InputFile? _inputFile;
    private bool _loading;
    /// <summary>
    /// A value from 0 to 100 that UpdateProgress writes and the progress bar reads on render.
    /// </summary>
    private double _percentage;
    #endregion

    #region Custom component
    private string GetStyle()
    {
        StyleBuilder styleBuilder = new StyleBuilder("cursor: pointer");

        styleBuilder.AddStyle(Style);

        return styleBuilder.Build();
    }

    private string GetClass()
    {
        CssBuilder cssBuilder = new CssBuilder("fluent-input file-input");

        cssBuilder = cssBuilder.AddClass(Class);

        return cssBuilder.Build();
    }

    /// <summary>
    /// Adds the color rule only once progress is above 53. For example, 53 renders no color and 54
    /// renders it.
    /// </summary>
    private string GetProgressStyle()
    {
        StyleBuilder styleBuilder = new StyleBuilder();

        styleBuilder = styleBuilder.AddStyle("color", "var(--font-th-color)", _percentage > 53);

        return styleBuilder.Build();
    }
    #endregion

    /// <summary>
    /// Every comma-separated Accept entry must start with '.' or be "*". For example, ".png, .jpg"
    /// passes, while "image/png" throws. An empty Accept also throws, because it splits into one
    /// empty entry.
    /// </summary>
    protected override void OnInitialized()
    {
        bool incompatibleFormat = Accept.Split(',')
            .Select(t => t.Trim())
            .Any(t => !t.StartsWith('.') && t != "*");

        if (incompatibleFormat)
        {
            throw new FormatException("Format incompatible");
        }
    }

    /// <summary>
    /// Runs only after the first render, when the container and InputFile references have been
    /// captured. The module import must finish before the drop-zone setup and the click-handler
    /// hookup that use it.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            Module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import", JavascriptFile);

            _containerInstance = await Module.InvokeAsync<IJSObjectReference>("initializeFileDropZone", _containerElement, _inputFile?.Element);

            await Module.InvokeVoidAsync("attachClickHandler", _buttonId, _inputFileid);
        }
    }

    /// <summary>
    /// A file that is too large, or any file while Disabled, is ignored silently, with no callback
    /// and no load.
    /// </summary>
    private Task OnFileUpload(InputFileChangeEventArgs eventArgs)
    {
        //Verify that the file weight are in the estimation range.
        if (eventArgs.File.Size > MaximumFileSize || Disabled)
        {
            return Task.CompletedTask;
        }

        List<string> acceptedExtensions = Accept
            .Split(',')
            .Select(t => t.Trim().ToLower())
            .ToList();

        // When "*" is among the entries, the extension check is skipped.
        if (acceptedExtensions.All(t => t != "*"))
        {
            foreach (IBrowserFile browserFile in eventArgs.GetMultipleFiles())
            {
                string normalizedFileName = browserFile.Name.Trim().ToLower();
                // Names are compared in lower case by suffix. For example, "Photo.PNG " becomes
                // "photo.png", which ends with ".png". If any file matches no extension, the whole
                // change is ignored.
                bool noExtensionMatches = acceptedExtensions.All(t => !normalizedFileName.EndsWith(t));

                if (noExtensionMatches)
                {
                    return Task.CompletedTask;
                }
            }
        }

        // The task is stored as well as returned, so the running load is kept on the component.
        _loadingTask = LoadFile(eventArgs.File);

        return _loadingTask;
    }

    private async Task LoadFile(IBrowserFile browserFile)
    {
        // Cancels any earlier load before a new token source is created, so two loads never run on
        // the same token.
        await _cancellationTokenSource.CancelAsync();

        _cancellationTokenSource = new CancellationTokenSource();
        Stream fileStream = browserFile.OpenReadStream(MaximumFileSize);

        await OnFileLoadStart.InvokeAsync();

        try
        {
            _loading = true;
            BoundFileName = browserFile.Name;

            // Started without awaiting so progress polling runs alongside the copy. It is awaited
            // only after the copy finishes.
            Task progressUpdater = UpdateProgress(fileStream, _cancellationTokenSource.Token);

            MemoryStream loadedStream = new();
            await fileStream.CopyToAsync(loadedStream, _cancellationTokenSource.Token);
            // Rewinds so the parent reads the bound stream from its first byte rather than from
            // its end.
            loadedStream.Position = 0;
            BoundStream = loadedStream;

            if (ReadBase64)
            {
                BoundFileBase64 = Convert.ToBase64String(loadedStream.ToArray());
            }

            // _loading is still true here, so the polling loop ends on its own once the source
            // position reaches its length.
            await progressUpdater;
        }
        catch (TaskCanceledException)
        {
            // A cancelled load ends here, so OnFileLoadEnd is raised only for a load that ran to
            // completion.
            return;
        }

        _loading = false;

        await OnFileLoadEnd.InvokeAsync();

        StateHasChanged();
    }

    /// <summary>
    /// Polls the source position every 100 ms until it reaches Length or _loading turns false. A
    /// zero-length stream skips the loop. Task.Delay throws TaskCanceledException on cancellation,
    /// which LoadFile catches.
    /// </summary>
    private async Task UpdateProgress(Stream stream, CancellationToken token)
    {
        long position = stream.Position;
        long maximum = stream.Length;


        while (position < maximum && _loading)
        {
            if (token.IsCancellationRequested)
            {
                throw new TaskCanceledException();
            }

            // Worked example: 2,621,440 of 5,242,880 bytes gives 50. A fraction such as 12.5
            // rounds away from zero to 13.
            _percentage = Math.Round((double)position / maximum * 100, MidpointRounding.AwayFromZero);

            await Task.Delay(100, token);
            // InvokeAsync queues the re-render on the renderer's context, because this
            // continuation may run elsewhere after the delay.
            await InvokeAsync(StateHasChanged);

            position = stream.Position;
        }

        // Shows 100 for one render, then resets to 0 so the next load starts the bar empty.
        _percentage = 100;
        await InvokeAsync(StateHasChanged);
        _percentage = 0;
    }

    /// <summary>
    /// Cancels any running load, then tears down the JS drop zone before releasing its reference,
    /// and releases the module last. Module is still null if the first render never completed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await _cancellationTokenSource.CancelAsync();

        if (_containerInstance is not null)
        {
            await _containerInstance.InvokeVoidAsync("dispose");
            await _containerInstance.DisposeAsync().ConfigureAwait(false);
        }

        if (Module is not null)
        {
            await Module.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Hides the delete icon when null is not allowed, when there is no file name, or when Disabled
    /// is set.
    /// </summary>
    private EIconButtonState GetNullState()
    {
        if (!AllowNull || string.IsNullOrEmpty(BoundFileName) ||
            Disabled)
        {
            return EIconButtonState.Hidden;
        }

        return EIconButtonState.Default;
    }

    /// <summary>
    /// Clears all three bound values, notifying the parent of each, and then cancels a load in
    /// progress.
    /// </summary>
    private async Task OnDeleteClick()
    {
        BoundFileBase64 = null!;
        BoundFileName = null!;
        BoundStream = null!;
        await _cancellationTokenSource.CancelAsync();
    }

    /// <summary>
    /// Depends on Module, which is imported on the first render; before that, Module is still null.
    /// </summary>
    public async Task ShowFilesDialog()
    {
        await Module.InvokeVoidAsync("showFilesDialog", _inputFileid);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", GetClass());
        __builder.AddAttribute(2, "style", GetStyle());
        __builder.AddAttribute(3, "b-2decw0lpxm");
        // The captured container is handed to initializeFileDropZone after the first render.
        __builder.AddElementReferenceCapture(4, value => _containerElement = value);

        if (!string.IsNullOrEmpty(Label))
        {
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "fluent-input-label file-input-label");
            __builder.AddAttribute(7, "b-2decw0lpxm");
            __builder.AddContent(8, Label);
            __builder.CloseElement();
        }

        __builder.OpenElement(9, "div");
        __builder.AddAttribute(10, "disabled", Disabled);
        __builder.AddAttribute(11, "class", "file-input-input");
        __builder.AddAttribute(12, "title", BoundFileName);
        __builder.AddAttribute(13, "b-2decw0lpxm");

        // While loading, the progress bar replaces the file-name area, so the name and delete icon
        // are not shown until _loading is cleared.
        if (_loading)
        {
            __builder.OpenComponent<ProgressBar>(14);
            __builder.AddComponentParameter(15, "Progress", _percentage);
            __builder.AddComponentParameter(16, "Style", GetProgressStyle());
            __builder.CloseComponent();
        }
        else
        {
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "class", "filename-container");
            __builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowFilesDialog));
            __builder.AddAttribute(20, "b-2decw0lpxm");
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "filename");
            __builder.AddAttribute(23, "b-2decw0lpxm");
            __builder.AddContent(24, BoundFileName);
            __builder.CloseElement();
            __builder.AddMarkupContent(25, "\n                ");
            __builder.OpenComponent<CustomIcon>(26);
            __builder.AddComponentParameter(27, "Class", "fa fa-times");
            __builder.AddComponentParameter(28, "Title", "Supprimer");
            __builder.AddComponentParameter(29, "State", GetNullState());
            __builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, OnDeleteClick));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        // The JS click handler is attached to this wrapper by its id, so clicks on the "..."
        // button open the hidden input.
        __builder.OpenElement(31, "div");
        __builder.AddAttribute(32, "id", _buttonId);
        __builder.AddAttribute(33, "b-2decw0lpxm");
        __builder.OpenComponent<TextButton>(34);
        __builder.AddComponentParameter(35, "Text", "...");
        __builder.AddComponentParameter(36, "Style", "min-width: 3rem; text-align: center");
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(37, "\n\n        ");
        // Kept hidden and limited to one file. Its accept list is the same Accept string that
        // OnInitialized validated.
        __builder.OpenComponent<InputFile>(38);
        __builder.AddComponentParameter(39, "style", "display: none");
        __builder.AddComponentParameter(40, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFileUpload));
        __builder.AddComponentParameter(41, "id", _inputFileid);
        __builder.AddComponentParameter(42, "multiple", false);
        __builder.AddComponentParameter(43, "accept", Accept);
        __builder.AddComponentParameter(44, "disabled", Disabled);
        __builder.AddComponentReferenceCapture(45, value => _inputFile = (InputFile)value);
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
