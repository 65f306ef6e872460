/*
 * Same fields as PedidosRecebidosVwParaExecutarModel, but without TipoPedidoVw. ExistePedido is a
 * nullable int, so null is distinct from 0.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class PedidosTerceirosParaExecutarModel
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

        public int? ExistePedido { get; set; }
    }
}
