/*
 * Row identified by Empresa, Revenda, nota fiscal number and series, TipoTransacao, Contador and
 * Ordem. It matches PedidosTerceirosParaExecutarModel, with TipoPedidoVw added.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class PedidosRecebidosVwParaExecutarModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string TipoTransacao { get; set; }

        public int Contador { get; set; }

        public int Ordem { get; set; }

        public long Quantidade { get; set; }

        public DateTime DtaEntradaSaida { get; set; }

        /// <summary>
        /// This is a nullable int, so null and 0 are separate values.
        /// </summary>
        public int? ExistePedido { get; set; }

        public string TipoPedidoVw { get; set; }
    }
}
