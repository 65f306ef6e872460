/*
 * Datamart log categories, with the service order, stock and budget data sets as separate numbers
 * and Erro set apart at 99.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Obvavex Datamart log categories, 1 to 11, each a data set sent.
    /// </summary>
    public enum EnumListaOperacoesIntegracaoDatamartObvavex
    {
        /// <summary>
        /// Service orders have three categories: parts 1, the order itself 3 and time entries 6.
        /// </summary>
        [Description("Peças Ordem Serviço")]            OSPecas = 1,
        [Description("Serviços")]                       Servicos = 2,
        [Description("Ordem de Serviço")]               OrdemServico = 3,
        [Description("Estoque de Peças")]               EstoquePecas = 4,
        [Description("Orçamento Peças")]                OrcamentoPecas = 5,
        [Description("Apontamentos Ordem Serviço")]     OSApontamentos = 6,
        [Description("Veiculos")]                       Veiculos = 7,
        [Description("Estoque de Veículos")]            EstoqueVeiculos = 8,
        [Description("Orçamento de Serviços")]          OrcamentoServicos = 9,
        /// <summary>
        /// Orcamentos, 10, is its own category, beside the parts budget at 5 and the services
        /// budget at 9.
        /// </summary>
        [Description("Orcamentos")]                     Orcamentos = 10,
        [Description("Notas Fiscais")]                  NotasFiscais = 11,
        [Description("Erro")]                           Erro = 99
    }
}
