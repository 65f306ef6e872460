/*
 * Account row whose columns are mostly nullable, so only Empresa, Revenda and Reduzido always hold
 * a value.
 */
using System;

namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Accounting plan account (CTB_CONTA). Indicador, NaturezaConta and NivelConta are the option
    /// objects matching Codigo, Natureza and Nivel; they are filled by the module, not read from
    /// the table.
    /// </summary>
    public class CTBConta
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// The string? annotations declare null as an expected value for every text column, so
        /// readers must handle null for each of them.
        /// </summary>
        public string? Conta { get; set; }
        public string? ContaSuperiora { get; set; }
        public string? ContaEditada { get; set; }
        public string? Cosif { get; set; }
        public string? DesConta { get; set; }
        public string? Natureza { get; set; }
        public string? Nivel { get; set; }
        /// <summary>
        /// Reduzido is a plain int, 0 when the source gives none.
        /// </summary>
        public int Reduzido { get; set; }
        public string? Relatorios { get; set; }
        public string? LancamentoDividido { get; set; }
        public string? AceitaSumarizacao { get; set; }
        public int? Codigo { get; set; }
        public string? Operacao { get; set; }
        public string? ContaReferencial { get; set; }
        public string? CodAglutinadora { get; set; }
        public string? NaturezaGrupo { get; set; }
        public int? NivelDivisao { get; set; }
        public string? ContaHarley { get; set; }
        public string? ContaReferencialFcont { get; set; }
        public string? InativoConsultas { get; set; }
        /// <summary>
        /// DtaInclusao is nullable, unlike the dates of most other models here.
        /// </summary>
        public DateTime? DtaInclusao { get; set; }
        public string? ContaTransferencia { get; set; }
        public int? AnomesTransferencia { get; set; }

        /// <summary>
        /// These three option objects are nullable and stay null until assigned.
        /// </summary>
        public CTBContaIndicador? Indicador { get; set; }
        public NaturezaConta? NaturezaConta { get; set; }
        public NivelConta? NivelConta { get; set; }
    }
}
