/*
 * Order detail view model that extends VeiTelaPedidoBaseModel with years, finish, fuel, value,
 * note and receipt date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography.X509Certificates;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDetalhePedidoModel : VeiTelaPedidoBaseModel
    {
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string? Acabamento { get; set; }
        public string? Combustivel { get; set; }


        /// <summary>
        /// ValorPedido and DtaRecebimento are nullable, so an order can be represented without a
        /// value or a receipt date.
        /// </summary>
        public decimal? ValorPedido { get; set; }
        
        public string? Observacao { get; set; }


        public DateTime? DtaRecebimento { get; set; }
    }
}
