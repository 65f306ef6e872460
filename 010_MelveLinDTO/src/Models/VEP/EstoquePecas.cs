/*
 * Three monthly series for parts stock, total, obsolete at 180 days and obsolete at 360 days, each
 * created as an empty list so a new instance has no null collections.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class EstoquePecas
    {
        public List<VendaMensalModel> EstoqueTotal { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> Obsoleto180Dias { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> Obsoleto360Dias { get; set; } = new List<VendaMensalModel>();
    }
}
