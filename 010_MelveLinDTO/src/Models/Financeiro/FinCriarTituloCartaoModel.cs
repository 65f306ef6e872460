/*
 * Input for creating card titles, with validation on company, installments, dates, total and lot
 * number, and optional rate, bank, origin and cashier values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinCriarTituloCartaoModel
    {
        /// <summary>
        /// Unlike the other models in this namespace, Empresa and Revenda start at 1, so 0 fails
        /// validation.
        /// </summary>
        [Required, Range(1, 999999)]
        public int Empresa { get; set; }
        [Required, Range(1, 99)]
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public string? CpfCliente { get; set; }
        [Required]
        public int NrParcelas { get; set; }
        [Required]
        public int Departamento { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public DateTime DataEmissao { get; set; }
        [Required]
        public DateTime DataVencimento { get; set; }
        /// <summary>
        /// DataContabil is nullable yet Required, so null fails validation here; the other Required
        /// value-type properties can never be null.
        /// </summary>
        [Required]
        public DateTime? DataContabil { get; set; }
        public string? Historico { get; set; }
        [Required]
        public double ValTotal { get; set; }
        [Required]
        public int NumeroLoteCartao { get; set; }
        public double? TaxaAdministradora { get; set; }
        public double? ValTaxaAdministradora { get; set; }
        public int? Banco { get; set; }
        public int? Origem { get; set; }
        public int? Caixa { get; set; }
    }
}
