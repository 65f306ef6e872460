/*
 * Order snapshot keyed by empresa and pedido, holding situation, model and colours, both chassis
 * strings, and optional validation and revalidation dates.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DadosPedidoSelrozoModel
    {
        public int Empresa { get; set; }
        public int Pedido { get; set; }
        public int Situacao { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public string CorInterna { get; set; }
        /// <summary>
        /// ChassiConfirmado and Chassi are separate values, and DadosVeiPedidoModel carries only
        /// the confirmed one.
        /// </summary>
        public string ChassiConfirmado { get; set; }
        public string Chassi { get; set; }
        public DateTime? DtaValidacao { get; set; }
        public DateTime? DtaRevalidacao { get; set; }

    }
}
