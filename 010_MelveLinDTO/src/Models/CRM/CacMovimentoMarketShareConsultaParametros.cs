using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM;

/// <summary>
/// Parametros referentes aos rótulos das configurações
/// da seção Seleção de Registros do Market Share.
/// </summary>
public class CacMovimentoMarketShareConsultaParametrosRotulos
{
    /// <summary>
    /// Rótulo da configuração, na posição 1.
    /// </summary>
    public string? Posicao1 { get; set; }

    /// <summary>
    /// Rótulo da configuração, na posição 2.
    /// </summary>
    public string? Posicao2 { get; set; }

    /// <summary>
    /// Rótulo da configuração, na posição 3.
    /// </summary>
    public string? Posicao3 { get; set; }

    /// <summary>
    /// Rótulo da configuração, na posição 4.
    /// </summary>
    public string? Posicao4 { get; set; }

    /// <summary>
    /// Rótulo da configuração, na posição 5.
    /// </summary>
    public string? Posicao5 { get; set; }

    /// <summary>
    /// Rótulo da configuração, na posição 6.
    /// </summary>
    public string? Posicao6 { get; set; }

    /// <summary>
    /// Rótulo da configuração, na posição 7.
    /// </summary>
    public string? Posicao7 { get; set; }

    /// <summary>
    /// Rótulo da configuração, na posição 8.
    /// </summary>
    public string? Posicao8 { get; set; }
}

/// <summary>
/// Parâmetros de configuração do Market Share.
/// </summary>
public class CacMovimentoMarketShareConsultaParametros
{
    /// <summary>
    /// Configurações dos títulos dos filtros de experiência de compra.
    /// </summary>
    public CacMovimentoMarketShareConsultaParametrosTitulos? TitulosColunas { get; set; }

    /// <summary>
    /// Configuracões de rótulos da seção de Seleção de Registros - Ramos de Atividades.
    /// </summary>
    public CacMovimentoMarketShareConsultaParametrosRotulos? SelRegistrosRamosAtividades { get; set; }

    /// <summary>
    /// Configuracões de rótulos da seção de Seleção de Registros - Profissões.
    /// </summary>
    public CacMovimentoMarketShareConsultaParametrosRotulos? SelRegistrosProfissoes { get; set; }

    /// <summary>
    /// Configurações para seleção de registros - Motivos de Venda Perdida.
    /// </summary>
    public string? SelRegistroMotivosVendaPerdidaNaoDevemSerSelecionados { get; set; }

    /// <summary>
    /// Configurações para seleção de registros - Transações de Devolução.
    /// </summary>
    public string? SelRegistroTransacoesDevolucaoDevemSerSelecionadas { get; set; }

    /// <summary>
    /// Identificador em caso de Sim ou Não para totalizar as vendas do grupo família
    /// no resumo do vendedor.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "Identificador da pergunta deve ser S ou N.")]
    public char? TotalizarVendasGrupoFamiliaResumoVendedor { get; set; }
}
