/*
 * Five members numbered 1 to 5, so the default value 0 matches none.
 */
namespace MelveLin.DTO.Application.Enum
{
    public enum enumAprovacaoPropostaGerencialNegociacao
    {
        ValorVenda = 1,
        Acessorios = 2,
        FormaPgto = 3,
        Financiamento = 4,
        ReceitasEDespesas = 5
    }
}
