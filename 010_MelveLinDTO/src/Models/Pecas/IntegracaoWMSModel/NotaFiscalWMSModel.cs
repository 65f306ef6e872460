/*
 * Invoice receipt data for a WMS reached by address and port: notice, lot, client, order, key,
 * product, lock type, production order, quantity and location.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
    public class NotaFiscalWMSModel
    {
        public string IpWms { get; set; }
        public string Porta { get; set; }
        public string ConteudoAdicional { get; set; }
        public string NumeroAviso { get; set; }
        /// <summary>
        /// Dates and the received quantity are strings, so their format is whatever the caller
        /// supplies and nothing here checks it.
        /// </summary>
        public string DataLote { get; set; }
        public string NumeroCliente { get; set; }
        public string PrevisaoChegada { get; set; }
        public string NumeroPedido { get; set; }
        public string Chave { get; set; }
        public string CodigoProduto { get; set; }
        public string TipoBloqueio { get; set; }
        public string NumeroLote { get; set; }
        public string OrdemProducao { get; set; }
        public string QtdRecebimentoProduto { get; set; }
        public string ReciboLocalizacao { get; set; }
        public string DataLoteEspecificada { get; set; }
        public string PrevisaoChegadaEspecificada { get; set; }
    }
}
