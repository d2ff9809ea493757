// Stand-in for DevExpress Blazor (not served here): DxUpload, posting the chosen files in chunks through wwwroot/dx-upload.js.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace DevExpress.Blazor;

/// <summary>
/// Files chosen in its input, through ExternalSelectButtonCssSelector or dropped on ExternalDropZoneCssSelector are listed
/// (SelectedFilesChanged) and posted to UploadUrl as form field Name plus "chunkMetadata" (Index, TotalCount, FileSize,
/// FileName, FileType, FileGuid), ChunkSize bytes at a time; FileUploaded follows each file's last chunk.
/// </summary>
public class DxUpload : ComponentBase, IAsyncDisposable
{
    [Inject] private IJSRuntime JS { get; set; }
    [Parameter] public string Name { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public bool AllowMultiFileUpload { get; set; }
    [Parameter] public string ExternalSelectButtonCssSelector { get; set; }
    [Parameter] public string ExternalDropZoneCssSelector { get; set; }
    [Parameter] public string ExternalDropZoneDragOverCssClass { get; set; }
    [Parameter] public int ChunkSize { get; set; }
    [Parameter] public List<string> AcceptedFileTypes { get; set; }
    [Parameter] public List<string> AllowedFileExtensions { get; set; }
    [Parameter] public int MaxFileSize { get; set; }
    [Parameter] public string UploadUrl { get; set; }
    [Parameter] public EventCallback<IEnumerable<UploadFileInfo>> SelectedFilesChanged { get; set; }
    [Parameter] public EventCallback<FileUploadEventArgs> FileUploaded { get; set; }
    [Parameter] public string CssClass { get; set; }

    private ElementReference root;
    private IJSObjectReference module;
    private DotNetObjectReference<DxUpload> self;
    private List<UploadFileInfo> files = [];
    private readonly HashSet<string> uploaded = [];

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", CssClass);
        b.AddAttribute(2, "hidden", !Visible);
        b.AddElementReferenceCapture(3, r => root = r);
        b.OpenElement(4, "input");
        b.AddAttribute(5, "type", "file");
        b.AddAttribute(6, "multiple", AllowMultiFileUpload);
        b.AddAttribute(7, "accept", AcceptedFileTypes == null ? null : string.Join(",", AcceptedFileTypes));
        b.CloseElement();
        b.OpenElement(8, "ul");
        foreach (var file in files)
        {
            b.OpenElement(9, "li");
            // Each file shows only its name, its size and a word for whether it is done; the
            // DevExpress upload shows a progress bar and buttons for each file.
            b.AddContent(10, $"{file.Name} ({file.Size:N0} bytes) {(uploaded.Contains(file.Name) ? "cargado" : "cargando...")}");
            b.CloseElement();
        }
        b.CloseElement();
        b.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;
        self = DotNetObjectReference.Create(this);
        module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/DevExpress/dx-upload.js");
        await module.InvokeVoidAsync("init", root, self, new
        {
            name = Name, url = UploadUrl, chunkSize = ChunkSize, multiple = AllowMultiFileUpload, maxFileSize = MaxFileSize,
            extensions = AllowedFileExtensions, selectButton = ExternalSelectButtonCssSelector, dropZone = ExternalDropZoneCssSelector,
            dragOverClass = ExternalDropZoneDragOverCssClass,
        });
    }

    [JSInvokable]
    public Task Selected(List<UploadFileInfo> selected)
    {
        files = selected;
        StateHasChanged();
        return SelectedFilesChanged.InvokeAsync(selected);
    }

    [JSInvokable]
    public Task Uploaded(UploadFileInfo file)
    {
        uploaded.Add(file.Name);
        StateHasChanged();
        return FileUploaded.InvokeAsync(new FileUploadEventArgs { FileInfo = file });
    }

    public async ValueTask DisposeAsync()
    {
        self?.Dispose();
        try
        {
            if (module != null) await module.DisposeAsync();
        }
        catch (JSDisconnectedException) { }
    }
}
