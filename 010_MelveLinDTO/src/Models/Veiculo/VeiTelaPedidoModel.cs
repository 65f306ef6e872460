/*
 * Carries order display fields, and the situation text is derived from an enum rather than stored.
 * The derived class only adds an ordering value on top of the base fields.
 */
using MelveLin.DTO.Enums;
using MelveLin.Utils.Enums;
using System;
using System.Linq;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiTelaPedidoBaseModel
    {
        public string DesModelo { get; set; }
        public string Modelo { get; set; }
        public int? Pedido { get; set; }
        public string TipoPedido { get; set; }
        public string DesCor { get; set; }
        public string Cor { get; set; }
        public string NomeCliente { get; set; }
        public int? Situacao { get; set; }
        /// <summary>
        /// Recomputed on every read. A null Situacao gives an empty string; otherwise the first
        /// enum option whose Valor equals Situacao supplies its Descricao. If no option matches,
        /// the result is null, so Situacao 3 with no option valued 3 yields null, not an empty
        /// string.
        /// </summary>
        public string DesSituacao => Situacao.HasValue ? MelveLin.Utils.Enums.EnumExtension.ObterOpcoesSelectDeEnum<SituacaoVeiPedidoTelaPedidoEnum>().FirstOrDefault(x => x.Valor == Situacao)?.Descricao : string.Empty;
        public string PedidoFabrica { get; set; }
        public DateTime? DataProgramada { get; set; }
        public DateTime? DataProvavel { get; set; }
        public DateTime? DataFatura { get; set; }
        public DateTime? DataEntradaSaida { get; set; }
        public int? RevendaOrigem { get; set; }
    }
    /// <summary>
    /// Adds OrdemPedido to the base fields, so code that takes VeiTelaPedidoBaseModel also accepts
    /// this type.
    /// </summary>
    public class VeiTelaPedidoModel : VeiTelaPedidoBaseModel
    {
        public int? OrdemPedido { get; set; }
    }
}
