/*
 * Lists filters for workshop requests with values 0 to 8, each with a Description label: six
 * filters for service orders by origin or type, then three for budgets.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Gerencial.Oficina;

/// <summary>
/// The default value 0 is OS_SolicitacoesExternasRevisao. The Description of value 5 ends with a
/// space, which any comparison against that label would have to match.
/// </summary>
public enum TiposSolicitacoes
{
    [Description("OS - Externas e de Revisão")]
    OS_SolicitacoesExternasRevisao = 0,

    [Description("OS - Todas as Solicitações")]
    OS_TodasSolicitacoes = 1,

    [Description("OS - Apenas Externas")]
    OS_SolicitacoesExternas = 2,

    [Description("OS - Apenas de Revisão")]
    OS_SolicitacoesRevisao = 3,

    [Description("OS - Apenas Internas")]
    OS_SolicitacoesInternas = 4,

    [Description("OS - Apenas de Garantia ")]
    OS_SolicitacoesGarantia = 5,

    [Description("Orçamentos em Aberto")]
    Orcamentos_EmAberto = 6,

    [Description("Orçamentos Desaprovados")]
    Orcamentos_Desaprovados = 7,

    [Description("Orçamentos em Aberto e Desaprovados")]
    Orcamentos_AbertoEDesaprovados = 8
}
