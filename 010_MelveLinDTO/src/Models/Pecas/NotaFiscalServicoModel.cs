/*
 * A service invoice line with PIS and COFINS amounts and bases, the ISSQN value and several Char?
 * switches. It is keyed by Empresa, Revenda, TipoTransacao, invoice number, series, Contador and
 * Ordem, which have the same Range and MaxLength limits as in NotaFiscalPisCofinsModel.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class NotaFiscalServicoModel
    {
        public Decimal? ValPis { get; set; }

        public Decimal? ValCofins { get; set; }

        /// <summary>
        /// There are two PIS base fields of different types, BasePis as Double? and ValBasePis as
        /// Decimal?, and nothing here keeps them equal.
        /// </summary>
        public Double? BasePis { get; set; }

        public Double? BaseCofins { get; set; }

        public Char? SubtraiValIssBasePiscofins { get; set; }

        /// <summary>
        /// Required never rejects a non-nullable Decimal, so an unset ValIssqn is 0 instead of a
        /// validation error. The same holds for ValNotaTotal.
        /// </summary>
        [Required]
        public Decimal ValIssqn { get; set; }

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
        public Decimal ValNotaTotal { get; set; }

        public Decimal? ValDesconto { get; set; }

        public Decimal? TotMercadoria { get; set; }

        public Decimal? ValBasePis { get; set; }

        [Required]
        public Char Tipo { get; set; }

        [Required]
        public Char SubtipoTransacao { get; set; }

        public Char? CalculaPisCofins { get; set; }

        public Char? IsentoPisCofinsPecas { get; set; }

        public Char? ExcluirFcpBasePisCofins { get; set; }

        public Char? ExcluirIcmsBasePisCofins { get; set; }
    }
}
