using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The CAC_PARAMETRO settings of the store-flow seller list: whether a base date starts the
    /// contact window, that date, and whether phone contacts count.
    /// </summary>
    public class CacParametroVendedoresFAA
    {
        public char? UtilizaDtaBaseVendedor { get; set; }
        public DateTime? DtaBaseContatos { get; set; }
        public char? ContabilizaContatosTelefone { get; set; }
    }
}
