/*
 * Monthly obsolete-stock percentages at 180 and 360 days, both lists created empty.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class NivelObsolescencia
    {
        public List<VendaMensalModel> PercentualObsoleto180Dias { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> PercentualObsoleto360Dias { get; set; } = new List<VendaMensalModel>();
    }
}
