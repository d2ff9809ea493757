using System;
using Kernel.Helpers.Extensions;
using PruebaConcepto.Models;

namespace PruebaConcepto.Components.Definiciones
{
    public class FormParametroListaInfoEditContext : ParametroValorInfo
    {
        public FormParametroListaInfoEditContext(ParametroValorInfo dataItem)
        {
            DataItem = dataItem;
            // A null item becomes a new blank one with id -1, marked as a new row not yet saved.
            if(dataItem == null )
            {
                DataItem = new ParametroValorInfo()
                {
                    ParametroValorId = -1,
                    IsNewRow = true
                };
            }
            // Copies DataItem's values onto this object so edits go to the copy; DataItem itself
            // is named as excluded, so the wrapped item is not copied onto itself.
            this.CopyObjectProperties(DataItem, nameof(DataItem));
        }

        public ParametroValorInfo DataItem { get; set; }

        public Action StateHasChanged { get; set; }
    }
}
