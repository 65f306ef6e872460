/*
 * Extends the transfer record with display data and derives a readable status and a combined order
 * number. A second class groups a branch's orders under an Empresa.Revenda label.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class PedidoTransferenciaSimplificadaModel : PecPedidoTransfSimplificadaModel
    {
        public string ItemEstoquePub { get; set; }

        public string DesItemEstoque { get; set; }

        public string FilialSolicitante { get; set; }

        public string NomeSolicitante { get; set; }

        public int? NroOrcamento { get; set; }

        public int? NroOs { get; set; }

        public decimal EstoqueDisponivel { get; set; }

        public string FilialAtendeu { get; set; }

        public string NomeAtendeu { get; set; }

        public string StatusDescricao
        {
            get
            {
                // Maps Status codes '0' to '4' to their descriptions; any other code, including an
                // unset '\0', yields an empty string.
                switch (this.Status)
                {
                    case '0':
                        return "Pedido Solicitado";
                    case '1':
                        return "Pedido Atendido";
                    case '2':
                        return "Pedido Atendido Parcialmente";
                    case '3':
                        return "Pedido Rejeitado";
                    case '4':
                        return "Pedido Cancelado";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// A null NroOs compares false, so null or 0 falls back to NroOrcamento: NroOs null with
        /// NroOrcamento 55 gives 55, while NroOs 7 gives 7.
        /// </summary>
        public int? NroOsOrcamento { get { return (this.NroOs > 0) ? this.NroOs : this.NroOrcamento; } }
    }

    public class PedidoPorFilialTransferenciaSimplificadaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        /// <summary>
        /// Empresa 3 and Revenda 1 give "3.1".
        /// </summary>
        public string Filial { get { return $"{this.Empresa}.{this.Revenda}"; } }

        public string NomeFilial { get; set; }

        public IList<PedidoTransferenciaSimplificadaModel> Pedidos { get; set; }
    }
}
