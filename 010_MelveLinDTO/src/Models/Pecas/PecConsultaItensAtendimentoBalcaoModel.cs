namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// One item of a counter sale as shown in its list. Ordem sets the display position.
/// </summary>
public class PecConsultaItensAtendimentoBalcaoModel
{
    /// <summary>
    /// Empresa
    /// </summary> 
    public int Empresa { get; set; }

    /// <summary>
    /// Revenda
    /// </summary> 
    public int Revenda { get; set; }

    /// <summary>
    /// Código do Atendimento Balcão
    /// </summary> 
    public long CodigoAtendimentoBalcao { get; set; }

    /// <summary>
    /// Ordem para ser exibido na lista/grid.
    /// </summary> 
    public int Ordem { get; set; }

    /// <summary>
    /// Código do Item do Estoque
    /// </summary> 
    public string ItemEstoque { get; set; }

    /// <summary>
    /// Descrição do Item
    /// </summary> 
    public string DescricaoItem { get; set; }

    /// <summary>
    /// Grupo de Desconto do Item
    /// </summary> 
    public string GrupoDesconto { get; set; }

    /// <summary>
    /// Lote Econômico do Item
    /// </summary> 
    public string LoteEconomico { get; set; }

    /// <summary>
    /// Valor Unitário do Item
    /// </summary> 
    public double ValorUnitario { get; set; }

    /// <summary>
    /// Quantidade Requisitada
    /// </summary> 
    public double Quantidade { get; set; }

    /// <summary>
    /// Quantidade Comprometida.
    /// </summary> 
    public double? QuantidadeComprometida { get; set; }

    /// <summary>
    /// Valor de Desconto no Item
    /// </summary> 
    public double ValorDesconto { get; set; }

    /// <summary>
    /// Percentural de Desconto do item
    /// </summary> 
    public double DescontoPercentual { get; set; }

    /// <summary>
    /// Valor de custo total do item, quantidade * valor de custo reposição.
    /// </summary> 
    public double ValorCusto { get; set; }
    /// <summary>
    /// Valor de despesa do item.
    /// </summary> 
    public double ValorDespesas { get; set; }
    /// <summary>
    /// Valor Total do Item
    /// </summary>
    public double ValorTotal { get; set; }
    /// <summary>
    /// Rentabilidade Percentual do Item
    /// </summary> 
    public double RentabilidadePercentual { get; set; }

    /// <summary>
    /// Flag para indentificar se o item foi autorizado.
    /// </summary>
    public string Autorizado { get; set; }

    /// <summary>
    /// Flag que indentifica se o item está solicitado.
    /// </summary> 
    public string Solicitacao { get; set; }

    /// <summary>
    /// Classe ABC do item
    /// </summary> 
    public string ClasseABC { get; set; }

    /// <summary>
    /// Legenda do item na situação em que se encontra.
    /// </summary> 
    public string LegendaAtendimento { get; set; }

    /// <summary>
    /// Cor do Item de Atendimento, esse valor é usado no aplicativo da mobilidade.
    /// </summary> 
    public int CorAtendimento { get; set; }

    /// <summary>
    /// Situação da linha no grid.
    /// </summary> 
    public string SituacaoItem { get; set; }

    /// <summary>
    /// Flag utilizada para marcar se o item esta comprometido.
    /// </summary> 
    public string Comprometido { get; set; }

    /// <summary>
    /// Estrutura auxiliar somente para a mobilidade, totaliza os peddos que possuem o item.
    /// </summary> 
    public double QuantidadeDisponivel { get; set; }

    /// <summary>
    /// indica o codigo do item.
    /// </summary>
    public int CodigoItem { get; set; }

    /// <summary>
    /// Número do Pedido RIM
    /// </summary> 
    public string NumeroPedidoRim { get; set; }

    /// <summary>
    /// Número do Item do Pedido RIM
    /// </summary> 
    public int? NumeroPedidoItemRim { get; set; }
}
