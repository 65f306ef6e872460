using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Contabilidade.Modulo;

/// <summary>
/// Divisões de valor dos lançamentos contábeis (CTB_LANCAMENTO_DIVIDIDO): a parte de cada
/// lançamento de despesa/receita por categoria, centro de custo, fonte ou divisão, que o estorno da
/// integração contábil devolve aos saldos sumarizados antes de apagar.
/// </summary>
public class CtbLancamentoDivididoModulo : BaseModulo
{
    /// <summary>
    /// Lists the splits of the month's entries; with a date, only those of entries posted on that
    /// day.
    /// </summary>
    public List<CtbLancamentoDivididoAux> ObtemListaLancamentoDividido(int empresa, int revenda, int anoMes, DateTime? data, IDbTransaction? transaction = null)
    {
        var sql = @"select D.EMPRESA Empresa,
                           D.REVENDA Revenda,
                           D.ANO_MES AnoMes,
                           D.CATEGORIA Categoria,
                           D.CENTRO_CUSTO CentroCusto,
                           D.FONTE Fonte,
                           D.MODALIDADE_OPERACAO ModalidadeOperacao,
                           D.REVENDA_DIVISAO RevendaDivisao,
                           D.SECAO_OFICINA SecaoOficina,
                           D.TIPO_ITEM TipoItem,
                           D.VAL_DIVISAO ValDivisao
                      from CTB_LANCAMENTO_DIVIDIDO D
                     where D.EMPRESA = :empresa
                       and D.REVENDA = :revenda
                       and D.ANO_MES = :anoMes";

        if (data.HasValue)
        {
            sql += @"
                       and exists (select 1
                                     from CTB_LANCAMENTO L
                                    where L.EMPRESA = D.EMPRESA
                                      and L.REVENDA = D.REVENDA
                                      and L.ANO_MES = D.ANO_MES
                                      and L.LANCAMENTO = D.LANCAMENTO
                                      and L.DIA = :dia)";
        }

        return DbContext.ObterLista<CtbLancamentoDivididoAux>(sql, new { empresa, revenda, anoMes, dia = data?.Day }, transaction);
    }

    public void DeletaLancamentoDividido(int empresa, int revenda, int anoMes, int lancamento, IDbTransaction? transaction = null)
    {
        const string sql = @"delete from CTB_LANCAMENTO_DIVIDIDO
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and ANO_MES = :anoMes
                                and LANCAMENTO = :lancamento";

        DbContext.Execute(sql, new { empresa, revenda, anoMes, lancamento }, transaction);
    }
}
