/*
 * Builds an editable copy of a TareaParametro. When no item is passed it first creates a new row,
 * flagged IsNewRow, for the given definicionParametroId, then calls CopyObjectProperties on this
 * instance with the resulting item.
 */
using Kernel.Helpers.Extensions;
using Modelos;
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using System;

namespace PruebaConcepto.Components.Definiciones
{
    public class FormTareaParametroEditContext : TareaParametro
    {
        public FormTareaParametroEditContext(TareaParametro dataItem, int definicionParametroId)
        {
            DataItem = dataItem;

            if (dataItem == null)
            {
                DataItem = new TareaParametro 
                {
                    DefinicionParametroId = definicionParametroId,
                    IsNewRow = true
                };
            }

            this.CopyObjectProperties(DataItem);
        }

        public TareaParametro DataItem { get; set; }
        public Action StateHasChanged { get; set; }
    }
}
