using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Dados do pedido e seus itens
/// </summary>
public class PecInformacoesAutoBuscaModel : PecAutoBuscaCapaModel
{
    #region Propriedades

    /// <summary>
    /// The order header and its item lines, both taken from the AutoBusca order models.
    /// </summary>
    public ForAutoBuscaPedidoModel DadosAutoBuscaPedido { get; set; }
    public List<ForAutoBuscaPedidoItemModel> DadosAutoBuscaPedidoItens { get; set; }

    #endregion
}
