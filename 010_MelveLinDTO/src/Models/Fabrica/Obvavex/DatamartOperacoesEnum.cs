/*
 * Identifies datamart operations with fixed codes 23 through 35. Each code carries a Description
 * that pairs a readable name with a short identifier in parentheses, such as sta_os.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public enum DatamartOperacoesEnum
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change them. A new member needs its
        /// own code, and the next free one after 35 is 36.
        /// </summary>
        [Description("Ordem de Serviço Peças(sta_ospcs)")]
        OSPecas = 23,
        [Description("Serviços(sta_ossrv)")]
        Servicos = 24,
        [Description("Estoque de Peças(sta_estpcs)")]
        EstoquePecas = 25,
        [Description("Ordem de Serviço(sta_os)")]
        OrdemServico = 26,
        [Description("Orçamento Peças(sta_orcpcs)")]
        OrcamentoPecas = 27,
        [Description("Ordem de Serviço Apontamentos(sta_aptm)")]
        OSApontamentos = 28,
        [Description("Veículos(sta_veiculos)")]
        Veiculos = 29,
        [Description("Estoque de Veículos(sta_estvei)")]
        EstoqueVeiculos = 30,
        [Description("Orçamento Serviços(sta_orcsrv)")]
        OrcamentoServicos = 31,
        [Description("Orçamentos - Capa(sta_orc)")]
        Orcamentos = 32,
        [Description("Notas Fiscais de Peças (sta_nfpcs)")]
        NotasFiscaisPecas = 33,
        [Description("Notas Fiscais de Serviços (sta_nfsrv)")]
        NotasFiscaisServicos = 34,
        [Description("Notas Fiscais Gerais (sta_nf)")]
        NotasFiscaisGerais = 35
    }
}
