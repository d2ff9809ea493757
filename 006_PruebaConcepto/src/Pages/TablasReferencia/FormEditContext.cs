/*
 * Wraps a table row for form editing, building a new row from the given id when none is passed in.
 */
using Kernel.Helpers.Extensions;
using PruebaConcepto.Models;
using System;

namespace PruebaConcepto.Pages.TablasReferencia
{
    public class FormEditContext : FilaTabla
    {
        public FormEditContext(FilaTabla dataItem, int filaTablaId)
        {

            DataItem = dataItem;
            // A null row means a new record. The constructor leaves IsNewRow false otherwise, and
            // filaTablaId is used only in this branch.
            if (DataItem == null)
            {
                DataItem = new FilaTabla(filaTablaId);
                IsNewRow = true;
            }

            this.CopyObjectProperties(DataItem, nameof(DataItem), nameof(StateHasChanged));
        }

        public FilaTabla DataItem { get; set; }
        public bool IsNewRow { get; set; }
        public Action StateHasChanged { get; set; }
    }
}
