/*
 * Extends the record page base with a workflow id, a tree view reference and a copy popup that
 * closes once a copy completes.
 */
using Microsoft.AspNetCore.Components;
using PruebaConcepto.Components;
using PruebaConcepto.Models;

namespace PruebaConcepto.Pages
{
  public abstract class PaginaWorkflowBase<T> : PaginaBase<T> where T : ComponentBase
  {
    private bool _copied;

    [Parameter]
    public int WorkflowId { get; set; }

    protected EntityTreeView EntityTreeView { get; set; }

    protected bool ShowCopiarPopup { get; set; }

    protected bool Copied
    {
        get { return _copied; }
        set
        {
            _copied = value;
            // Only a true value hides the popup and reloads data; setting false just stores the
            // flag.
            if (_copied) 
            {
                ShowCopiarPopup = false; 
                SetupData(true); 
            }

        }
    }
  }
}
