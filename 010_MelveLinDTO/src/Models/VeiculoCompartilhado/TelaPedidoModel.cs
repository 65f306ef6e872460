/*
 * Screen payload bundling one order with lists of order-type and situation code and description
 * pairs; both option classes take their two values through their constructors.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class TelaPedidoModel
    {
        public VeiPedidoModel veiPedido { get; set; }

        public List<TipoPedidoModel> ListTipoPedido { get; set; }

        public List<SituacaoPedidoModel> ListSituacao { get; set; }
    }

    public class TipoPedidoModel
    {
        public TipoPedidoModel(string tipo, string descricao)
        {
            Tipo = tipo;
            Descricao = descricao;
        }

        public string Tipo { get; set; }

        public string Descricao { get; set; }
        
    }

    public class SituacaoPedidoModel
    {
        /// <summary>
        /// Situation codes are ints while order-type codes are strings, matching the int Situacao
        /// and string TipoPedido of VeiPedidoModel.
        /// </summary>
        public SituacaoPedidoModel(int tipo, string descricao)
        {
            Tipo = tipo;
            Descricao = descricao;
        }

        public int Tipo { get; set; }

        public string Descricao { get; set; }
    }
}
