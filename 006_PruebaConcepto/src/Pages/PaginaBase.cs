using DevExpress.Blazor;
using Kernel.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using PruebaConcepto.Components;
using PruebaConcepto.Models;
using EntityInfo = PruebaConcepto.Models.EntityInfo;

namespace PruebaConcepto.Pages;

public abstract class PaginaBase<T> : ComponentBase<T> where T : ComponentBase
{
    protected bool Expanded { get; set; } = true;
    private EntityInfo _masterRecord;
    private int _recordId;

    protected DataGridEditMode CurrentEditMode => DataGridEditMode.EditForm;

    [Parameter]
    public int RecordId
    {
        get { return _recordId; }
        set
        {
            // Only a real change acts, so re-sending the same parameter does not clear the master
            // record.
            if (_recordId != value)
            {
                _recordId = value;
                // A zero id means no record; it clears the master record.
                if (value == 0)
                {
                    MasterRecord = null;
                }
            }
        }
    }
        
    public EntityInfo MasterRecord
    {
        get => _masterRecord;
        set
        {
            if (_masterRecord != value)
            {
                Logger.LogTrace("PaginaBase.MasterRecord changed from {oldValue} to {newValue}",
                                 _masterRecord, value);
                _masterRecord = value;
                // Keeps the id in step with the record; a null record gives id zero. The field is
                // set directly, so a record with id zero (not yet saved) is not cleared again.
                _recordId = _masterRecord?.RecordId ?? 0;
                // Timing restarts on every new master record.
                TotalElapsedTime = Kernel.Helpers.Helpers.NEStopwatch.StartNew();
                MasterRecordChanged();
            }
        }
    }

    protected abstract void MasterRecordChanged();
    protected override void OnInitialized()
    {
        Logger.LogTrace("In PaginaBase.OnInitialized for MasterRecord={MasterRecord}", MasterRecord);
        SetupData(true);
    }

    protected override void RefreshData(bool initDataSource)
    {
    }

    protected abstract void SetupData(bool initDataSource);

    /// <summary>
    /// Sets the field directly, skipping the id sync, the timer reset and MasterRecordChanged.
    /// </summary>
    protected void SetMasterRecord(EntityInfo masterRecord)
    {
        _masterRecord = masterRecord;
    }

}
