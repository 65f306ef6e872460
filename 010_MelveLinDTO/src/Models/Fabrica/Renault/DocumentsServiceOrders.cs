/*
 * Documents block of a ServiceOrder, holding its invoices under the "Invoice" key; the list stays
 * null when that key is absent.
 */
using System.Collections.Generic;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region DocumentsServiceOrders
    public class DocumentsServiceOrders
    {
        [JsonProperty("Invoice")]
        public IEnumerable<InvoiceServiceOrders> Invoice { get; set; }
    }

    #endregion
}
