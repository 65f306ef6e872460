/*
 * A vehicle invoice line with PIS and COFINS values and bases, totals, discount, ICMS, FCP,
 * merchandise and average-cost totals, and one-character codes. Its keys and their Range and
 * MaxLength limits match NotaFiscalServicoModel. Unlike that model, both bases here are Decimal?.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class NotaFiscalVeiculoModel
    {
        public Decimal? ValPis { get; set; }

        public Decimal? ValCofins { get; set; }

        public Decimal? ValBasePis { get; set; }

        public Decimal? ValBaseCofins { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public Int32 Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public Int32 Revenda { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public Int64 NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public Int32 Contador { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public Int32 Ordem { get; set; }

        [Required]
        public Decimal ValTotal { get; set; }

        public Decimal? ValDesconto { get; set; }

        /// <summary>
        /// ICMS and FCP amounts sit beside the ExcluirIcmsBasePisCofins and ExcluirFcpBasePisCofins
        /// switches below, and no member here applies those switches.
        /// </summary>
        public Decimal? ValIcms { get; set; }

        public Decimal? ValFcp { get; set; }

        public Decimal? TotMercadoria { get; set; }

        public Decimal? TotCustoMedio { get; set; }

        /// <summary>
        /// Required on a Char never fails because a char cannot be null. An unset NovoUsado is the
        /// '\0' character, which passes.
        /// </summary>
        [Required]
        public Char NovoUsado { get; set; }

        [Required]
        public Char Tipo { get; set; }

        [Required]
        public Char SubtipoTransacao { get; set; }

        public Char? CalculaPisCofins { get; set; }

        public Char? ExcluirFcpBasePisCofins { get; set; }

        public Char? ExcluirIcmsBasePisCofins { get; set; }
    }
}
