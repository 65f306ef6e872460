/*
 * One row of the pricing grid and report. It holds the invoice data of an item's entry, its
 * current public price and margin, the available quantity, and the proposed price and margin to
 * apply. The DisplayFormat strings follow .NET numeric and date formats and take effect only where
 * the consumer honours the attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Pecas.Model
{
    public class PecItemPrecificacaoResult
    {        
        /// <summary>
        /// "n0" shows the number with group separators and no decimals; for example 12345 becomes
        /// "12,345" under an en-US culture.
        /// </summary>
        [DisplayFormat(DataFormatString = "n0")]
        public double NumeroNF { get; set; }
        [DisplayFormat(DataFormatString = "dd/MM/yyyy")]
        public DateTime DataEntrada { get; set; }
        public string NomeFornecedor { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public int Grupo { get; set; }        
        public string NomeGrupo { get; set; }        
        public double? RentabilidadeGrupo { get; set; }        
        public string UnidadeMedida { get; set; }        
        [DisplayFormat(DataFormatString = "n0")]
        public double? QtdNF { get; set; }
        /// <summary>
        /// "n2" rounds to two decimals with group separators, so 1234.567 shows as "1,234.57" in
        /// en-US and "1.234,57" in pt-BR.
        /// </summary>
        [DisplayFormat(DataFormatString = "n2")]
        public double? PrecoNF { get; set; }
        [DisplayFormat(DataFormatString = "n2")]
        public double? CustoNF { get; set; }
        [DisplayFormat(DataFormatString = "n2")]
        public double? PrecoPublicoAtual {get;set;}        
        [DisplayFormat(DataFormatString = "n2")]
        public double? MargemCalculadaAtual {get;set;}        
        [DisplayFormat(DataFormatString = "n0")]
        public double? QuantidadeDisponivel { get; set; }
        /// <summary>
        /// These two carry no DisplayFormat, so they keep whatever default formatting the consumer
        /// applies.
        /// </summary>
        public double? PrecoPublicoAlterar { get; set; }
        public double? MargemCalculadaAlterar { get; set; }
        [DisplayFormat(DataFormatString = "n2")]
        public double? TotalNF { get; set; }   
    }
}
