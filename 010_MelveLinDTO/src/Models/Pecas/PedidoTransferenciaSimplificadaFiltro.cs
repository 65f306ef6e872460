/*
 * Lists optional search values for simplified transfer orders, each tagged through
 * SQLPaginacaoFiltro with the alias-qualified column it filters on. Every property is nullable or
 * a string, so an unset field stays null.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PedidoTransferenciaSimplificadaFiltro
    {
        [SQLPaginacaoFiltro("PPTS.CONTATO_PEDIDO")]
        public Int64? ContatoPedido { get; set; }

        [SQLPaginacaoFiltro("PPTS.ITEM_ESTOQUE")]
        public Int32? ItemEstoque { get; set; }

        [SQLPaginacaoFiltro("PPTS.QTD_PEDIDO")]
        public Decimal? QtdPedido { get; set; }

        [SQLPaginacaoFiltro("PPTS.QTD_TRANSF")]
        public Decimal? QtdTransf { get; set; }

        [SQLPaginacaoFiltro("PPTS.CONTATO_TRANSF")]
        public Int64? ContatoTransf { get; set; }

        //Busca de filtros-------------------

        [SQLPaginacaoFiltro("PIE.ITEM_ESTOQUE_PUB")]
        public String ItemEstoquePub { get; set; }

        /// <summary>
        /// This and the properties below, like ItemEstoquePub above, share names with display
        /// fields of PedidoTransferenciaSimplificadaModel and point at columns outside the PPTS
        /// alias.
        /// </summary>
        [SQLPaginacaoFiltro("PIE.DES_ITEM_ESTOQUE")]
        public String DesItemEstoque { get; set; }

        [SQLPaginacaoFiltro("GRS.NOME_FANTASIA")]
        public String FilialSolicitante { get; set; }

        [SQLPaginacaoFiltro("GUS.NOME")]
        public String NomeSolicitante { get; set; }

        /// <summary>
        /// The two order numbers use different aliases, OS and OOS, matching the two fields the
        /// transfer model combines in NroOsOrcamento.
        /// </summary>
        [SQLPaginacaoFiltro("OS.NRO_ORCAMENTO")]
        public Int32? NroOrcamento { get; set; }

        [SQLPaginacaoFiltro("OOS.NRO_OS")]
        public Int32? NroOs { get; set; }

        [SQLPaginacaoFiltro("GRA.NOME_FANTASIA")]
        public String FilialAtendeu { get; set; }

        [SQLPaginacaoFiltro("GUA.NOME")]
        public String NomeAtendeu { get; set; }
    }
}
