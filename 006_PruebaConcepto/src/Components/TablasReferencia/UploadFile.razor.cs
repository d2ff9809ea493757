/*
 * Wraps an upload popup whose lifetime follows the bound Visible parameter. Opening the popup
 * resets the pending and processed lists and the cancel flag. Selecting files records them as
 * pending, and each finished upload is added to ProcessedFiles. Closing the popup through OnOk or
 * OnCancel hands ProcessedFiles and Canceled to ProcessCompleted. Visible's setter ignores
 * assignments that do not change its value, so each open and each close runs its work only once.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace PruebaConcepto.Components.TablasReferencia
{
    public partial class UploadFile
    {
        private bool _visible;
        private EventCallback<bool> _visibleChanged;

        protected bool UploadVisible { get; set; }
        protected DxPopup DxPopup { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }
        [Inject]
        protected ILogger<UploadFile> Logger { get; set; }

        [Parameter]
        public Action<IEnumerable<UploadFileInfo>, bool> ProcessCompleted { get; set; }

        public List<UploadFileInfo> ProcessedFiles { get; set; }

        protected List<UploadFileInfo> PendingFiles { get; set; }

        public bool Canceled { get; protected set; }

        [Parameter]
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    if (value)
                    {
                        Logger.LogTrace("Visible");
                        // Opening always starts with empty lists and not cancelled, so files and a
                        // cancellation from an earlier session never reach ProcessCompleted.
                        PendingFiles = [];
                        ProcessedFiles = [];
                        Canceled = false;
                    }
                    else
                    {
                        // This runs with the processed files even after a cancel, so the receiver
                        // must check the flag; VisibleChanged is not raised here.
                        ProcessCompleted?.Invoke(ProcessedFiles, Canceled);
                    }
                }
            }
        }

        [Parameter]
        public List<string> AcceptedFileTypes { get; set; }

        [Parameter]
        public EventCallback<bool> VisibleChanged
        {
            get => _visibleChanged;
            set => _visibleChanged = value;
        }

        protected void SelectedFilesChanged(IEnumerable<UploadFileInfo> files)
        {
            // UploadVisible is true only when at least one file is selected; an empty selection
            // hides it and empties PendingFiles.
            UploadVisible = files.ToList().Count > 0;
            PendingFiles = files.ToList();
            Logger.LogTrace("Cargando {files}", files.Select(x => x.Name));
            InvokeAsync(StateHasChanged);
        }

        protected void FileUploaded(FileUploadEventArgs fileUploadEventArgs)
        {
            // Relies on ProcessedFiles having been created when the popup opened.
            ProcessedFiles.Add(fileUploadEventArgs.FileInfo);
            Logger.LogTrace("Se cargó el archivo {file}; archivos={files}", fileUploadEventArgs.FileInfo.Name, ProcessedFiles.Select(x => x.Name));
        }

        protected string GetUploadUrl(string url)
        {
            // Turns a relative url into an absolute one against the app's base URI.
            return NavigationManager.ToAbsoluteUri(url).AbsoluteUri;
        }

        private void OnOk(MouseEventArgs args)
        {
            Visible = false;
        }

        private void OnCancel(MouseEventArgs args)
        {
            // Set before Visible so that the close reports the cancellation.
            Canceled = true;
            Visible = false;
        }
    }
}
