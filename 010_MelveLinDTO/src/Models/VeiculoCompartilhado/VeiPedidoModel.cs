/*
 * Order input model with validation limits, plus a Swashbuckle example provider that fills a
 * sample order for API docs. The attributes are enforced only when a validator runs; the sample's
 * Pedido 0 and Situacao 0 fall inside their ranges.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiPedidoModel
    {
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Range(0, 9999999)]
        public int Pedido { get; set; }

        [MaxLength(10)]
        public string Cor { get; set; }

        [MaxLength(10)]
        public string CorInterna { get; set; }

        public string DesCor { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }

        public string DesModelo { get; set; }

        [Range(1, 99)]
        public int RevendaOrigem { get; set; }

        public string NomeFantasia { get; set; }

        /// <summary>
        /// TipoPedido must be exactly one of E, I, N, R or F: RegularExpression must match the
        /// whole string, MaxLength(1) also rejects longer input, and null passes both checks.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[EINRF]", ErrorMessage = "E -> Extra I -> Internet N -> Normal R -> Reserva F -> FirmOrder")]
        public string TipoPedido { get; set; }

        [Range(1, 9999)]
        public int AnoFabricacao { get; set; }

        [Range(1, 9999)]
        public int AnoModelo { get; set; }

        [MaxLength(1)]
        public string Combustivel { get; set; }

        public string DesCombustivel { get; set; }

        /// <summary>
        /// Range(0, 9) and the digit pattern overlap: the pattern is tested against the int's
        /// string form, so 10 fails both checks while 7 passes.
        /// </summary>
        [Range(0, 9)]
        [RegularExpression("[0-9]", ErrorMessage = "0 -> Solicitado  1 -> Encaminhado  2 -> Faturado  3 -> Implantado  4 -> Lista Espera  5 -> Planejado 6 -> Confirmado 8 -> Cancelado (Para SELROZO = Estoque de veículo)  9 -> Encerrado")]
        public int Situacao { get; set; }

        /// <summary>
        /// OrdemPedido is nullable and Range skips null, so an order without a position validates.
        /// </summary>
        [Range(0, 999999)]
        public int? OrdemPedido { get; set; }

        public DateTime? DtaPedido { get; set; }
        public DateTime? DtaValidacao { get; set; }
        public DateTime? DtaRevalidacao { get; set; }
        public string Chassi { get; set; }
        public string PedidoFabrica { get; set; }
    }

    public class VeiPedidoModelExample : IExamplesProvider<VeiPedidoModel>
    {
        public VeiPedidoModel GetExamples()
        {
            // The sample fits every limit: Combustivel "B" meets MaxLength(1), Modelo "GM262" uses
            // 5 of 20 characters, and TipoPedido "N" matches the pattern.
            return new VeiPedidoModel
            {
                Empresa = 1,
                Pedido = 0,
                Cor = "GEMO",
                CorInterna = "ED20",
                Modelo = "GM262",
                RevendaOrigem = 1,
                TipoPedido = "N",
                AnoFabricacao = 2018,
                AnoModelo = 2018,
                Combustivel = "B",
                Situacao = 0,
                OrdemPedido = 1
            };
        }
    }
}
