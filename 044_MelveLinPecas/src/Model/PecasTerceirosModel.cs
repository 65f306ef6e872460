/*
 * Row shapes for pieces sent to third parties or held on their behalf. The base class holds the OS
 * number, invoice and transaction data, retained ICMS, customer, and item data such as EAN and
 * CEST codes. PecasPertenceTerceirosModel adds TipoMovimento, OperacaoFiscal, CodigoSubstituicao
 * and OrigemCodigoTributacao.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Pecas.Model
{
    public class PecasTerceirosModel
    {
        /// <summary>
        /// MaxLength(7) fails validation for a NumeroOs longer than seven characters; null passes.
        /// </summary>
        [MaxLength(7)]
        public string NumeroOs { get; set; }
        public int ItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public DateTime DataRemessa { get; set; }
        public int? ClienteNotaFiscal { get; set; }
        public decimal BaseIcmsRetido { get; set; }
        public decimal? ValorIcmsRetido { get; set; }
        public int CodigoCliente { get; set; }
        public string NomeCliente { get; set; }
        public string MarcaItem { get; set; }
        public int GrupoItem { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DescricaoItemEstoque { get; set; }
        public string UnidadeMedida { get; set; }
        public long? PosicaoFiscal { get; set; }
        public string CodigoEanGtin { get; set; }
        public int? CestItem { get; set; }
        public int? CestClassificacaoFiscal { get; set; }
    }

    public class PecasPertenceTerceirosModel : PecasTerceirosModel
    {
        public char TipoMovimento { get; set; }

        public char OperacaoFiscal { get; set; }

        public string CodigoSubstituicao { get; set; }

        public int OrigemCodigoTributacao { get; set; }
    }
}
