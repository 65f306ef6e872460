/*
 * One invoice item line for PIS and COFINS. It holds the keys of the invoice and line, the item
 * amount and discount, and the bases, rates and values of each tax. The keys carry Required with
 * Range or MaxLength limits, while the tax figures are nullable and unconstrained. Rates are
 * Double and values are Decimal. The Double bases BaseCalculoPis and BaseCalculoCofins sit beside
 * the Decimal BasePis and BaseCofins, and nothing keeps the two pairs equal.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class NotaFiscalPisCofinsModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public Int32 Empresa { get; set; }

        /// <summary>
        /// Range is inclusive with int bounds, so 99 is the largest Revenda accepted and 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public Int32 Revenda { get; set; }

        /// <summary>
        /// The long upper bound selects the Range(double, double) overload, so a thirteen-digit
        /// number such as 1000000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public Int64 NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public Int32 Contador { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public Int32 Ordem { get; set; }
        
        [MaxLength(20)]
        public string CodigoItem { get; set; }
        
        public Int32? Origem { get; set; }
        
        public Int32? Departamento { get; set; }
        
        /// <summary>
        /// Required cannot fail on a non-nullable Decimal, so an unset ValTotalNotaItem is simply
        /// 0.
        /// </summary>
        [Required]
        public Decimal ValTotalNotaItem { get; set; }
        
        public Decimal? ValDesconto { get; set; }
        
        public Decimal? BaseCalculadaPisCofins { get; set; }
        
        public Decimal? BasePis { get; set; }
        
        public Double? PctPis { get; set; }
        
        public Decimal? ValPis { get; set; }
        
        public Decimal? BaseCofins { get; set; }
        
        public Double? PctCofins { get; set; }
        
        public Decimal? ValCofins { get; set; }

        [Required]
        public Char Tipo { get; set; }

        [Required]
        public Char SubtipoTransacao { get; set; }
        
        public Char? CalculaPisCofins { get; set; }
        
        public Char? ExcluirFcpBasePisCofins { get; set; }
        
        public Char? ExcluirIcmsBasePisCofins { get; set; }
        
        public Int32? ItemEstoque { get; set; }
        
        public Double? BaseCalculoPis { get; set; }
        
        public Double? BaseCalculoCofins { get; set; }
    }
}
