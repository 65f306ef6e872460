/*
 * Result of the payment-condition step for an incoming note. It echoes NumeroPreNF and
 * ImprimeNFImportados from the request shape and says whether to open the titles screen. It also
 * carries the titles list and a CondPagamentoNotaEntrada with the values the condition works from.
 */
using MelveLin.DTO.Models.Financeiro;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    public class CondPagtoNotaEntradaResult
    {
        public long? NumeroPreNF { get; set; }
        public bool ImprimeNFImportados { get; set; }
        public bool AbrirTelaTitulos { get; set; }
        public List<TitulosAndamentoFabricaModel> ListaTitulos { get; set; }
        public CondPagamentoNotaEntrada CondPagamento { get; set; }
    }

    public class CondPagamentoNotaEntrada
    {
        public char Origem { get; set; }
        public int InformaOutros { get; set; }
        public bool NotaEntradaPecas { get; set; }
        public string TipoTransacao { get; set; }
        public decimal ValorCompra { get; set; }
        public int? NrOperacao { get; set; }
        public long NrContato { get; set; }
        public System.DateTime DataDocumento { get; set; }
        public System.DateTime DataEntrSaida { get; set; }
        public System.DateTime DataBase { get; set; }
        public bool PermiteExcluirCondPagamento { get; set; }
        public int CondPagIcmst { get; set; }
        /// <summary>
        /// DiaCondPagIcmst is a double while CondPagIcmst is an int, so the two related values use
        /// different numeric types.
        /// </summary>
        public double DiaCondPagIcmst { get; set; }
        public bool BloqCondicaoPagamentoICMSST { get; set; }
        /// <summary>
        /// ValIcmst is nullable, unlike ValorCompra, so a missing amount stays distinct from 0.
        /// </summary>
        public decimal? ValIcmst { get; set; }
    }
}
