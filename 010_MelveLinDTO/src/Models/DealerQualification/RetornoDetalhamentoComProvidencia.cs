using System;

namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of the contact indicators, with the providence of the fragment.
    /// </summary>
    public class RetornoDetalhamentoComProvidencia
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public DateTime? DtaContato { get; set; }
        public DateTime? DtaFechamento { get; set; }
        public string Cliente { get; set; }
        public string Situacao { get; set; }
        public int? Providencia { get; set; }
        public string DesProvidencia { get; set; }
    }
}
