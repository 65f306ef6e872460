/*
 * Row linking an order and stock item of a company and resale to a user and a transmission date,
 * which stays null when absent.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecBuscaGmcPedidosTransmitidosResponse
    {
        #region Atributos
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Pedido { get; set; }
        public int ItemEstoque { get; set; }
        public DateTime? DtaTransmissao { get; set; }
        public int Usuario { get; set; }
        #endregion
    }
}
