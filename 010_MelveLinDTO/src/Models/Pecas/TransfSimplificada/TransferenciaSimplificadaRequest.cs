/*
 * Groups the request shapes of simplified transfers. These cover looking up branches for one stock
 * item, starting a new transfer with a contact and one transfer item, submitting a list of order
 * items for a requesting revenda and user, and rejecting one item.
 */
using MelveLin.DTO.Results.Oficina.Atendimento;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas.TransfSimplificada
{
    public class RevendaTransfSimplificadaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
    }

    public class RevendaNovaTransfSimplificadaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Contato is int here, while other models hold it as long, so values taken from them need
        /// a narrowing cast.
        /// </summary>
        public int Contato { get; set; }
        public DadosTransferenciaSimplificadaModel ItemTransferencia { get; set; }
    }

    public class TransferenciaSimplificadaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int RevendaPedido { get; set; }
        public int Usuario { get; set; }
        public List<PedidoTransferenciaSimplificadaModel> Itens { get; set; }

    }

    public class RejeitarTransferenciaSimplificadaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public PedidoTransferenciaSimplificadaModel Item { get; set; }
    }
}
