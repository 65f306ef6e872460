/*
 * Holds one drill-down row identified by Empresa, Revenda and Contato; both dates are nullable, so
 * a contact with no closing date keeps DtaFechamento null.
 */
using System;

namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of the follow-up indicators (2.4 and 2.5).
    /// </summary>
    public class RetornoDetalhamentoUm
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public DateTime? DtaContato { get; set; }
        public DateTime? DtaFechamento { get; set; }
        public string Cliente { get; set; }
        public string Situacao { get; set; }
    }
}
