/*
 * Counts, inserts and changes balance rows in CTB_SALANT_DIVISAO_MES. A row is located by EMPRESA,
 * REVENDA, CONTA and ANO_MES plus optional division columns. For the count and the two updates,
 * the caller passes those extra conditions as a SQL text fragment appended to the where clause.
 * Every division value is always bound as a named parameter, so the fragment can reference any of
 * them, e.g. " and CENTRO_CUSTO = :custo". The count lets a caller choose between inserting a row
 * and changing SALDO on an existing one. Writes accept an optional transaction so they can join a
 * caller's unit of work.
 */
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Contabilidade.Modulo;

public class CtbSalantDivisaoMesModulo : BaseModulo
{
    /// <summary>
    /// Returns how many rows match the four fixed conditions plus the sql fragment. The fragment
    /// must begin with its own "and". The nullable filters are bound only so the fragment can use
    /// them; an empty fragment counts every division of that account and month.
    /// </summary>
    public int ObtemQuantidadeConta(int empresa, int revenda, string conta, int anoMes, int? revendaDivisao, int? custo, int? fonte, int? categoria, int? secaoOfi, string tipoItem, string modalidade, string sql)
    {
        return DbContext.ObterScalar<int>(@"select count(EMPRESA) Conta
                                                                          from CTB_SALANT_DIVISAO_MES
                                                                         where EMPRESA = :empresa
                                                                           and REVENDA = :revenda
                                                                           and CONTA = :conta
                                                                           and ANO_MES = :anoMes
                                                                          " + sql, new { empresa, revenda, conta, anoMes, revendaDivisao, custo, fonte, categoria, secaoOfi, tipoItem, modalidade });
    }

    /// <summary>
    /// Here the division values arrive as strings, while both update methods take most of them as
    /// int?. Each value is bound as given, and null values are bound too.
    /// </summary>
    public void InsereSalantDivisaoMes(int codigoEmpresa, int codigoRevenda, string conta, int anoMes, int? revendaDivisaoAux,
                                          string tipoItemAux, string categoriaAux, string custoAux, string modalidadeAux, string secaoOfiAux, 
                                          string fonteAux, decimal valReal, IDbTransaction transaction = null)
    {
        // A new helper per call, used only to obtain the next SEQUENCIA.
        FuncoesGerais funcoesGerais = new FuncoesGerais();

        DbContext.Execute(@"INSERT INTO CTB_SALANT_DIVISAO_MES
                                                                 (SEQUENCIA, EMPRESA, REVENDA, CONTA, ANO_MES, REVENDA_DIVISAO, TIPO_ITEM, CATEGORIA, CENTRO_CUSTO, 
                                                                  MODALIDADE_OPERACAO, SECAO_OFICINA, FONTE, SALDO)
                                                          values (:sequencia, :codigoEmpresa, :codigoRevenda, :conta, :anoMes, :revendaDivisaoAux, :tipoItemAux, :categoriaAux, :centroCustoAux,
                                                                  :modalidadeAux, :secaoOfiAux, :fonteAux, :saldo)",
                             new
                             {
                                 sequencia = funcoesGerais.BuscaProximoNumeroTran(codigoEmpresa, codigoRevenda, "CTB_SALANT_DIVISAO_MES", "SEQUENCIA", 1, "", 0, null),
                                 codigoEmpresa,
                                 codigoRevenda,
                                 conta,
                                 anoMes,
                                 revendaDivisaoAux,
                                 tipoItemAux,
                                 categoriaAux,
                                 centroCustoAux = custoAux,
                                 modalidadeAux,
                                 secaoOfiAux,
                                 fonteAux,
                                 saldo = string.Format("{0:#########0.00}", valReal).Replace(",", ".")
                             }, transaction);
    }

    /// <summary>
    /// Adds valReal to SALDO on every row matching the fixed key and the sql fragment. A fragment
    /// that does not narrow the match to one division changes several rows.
    /// </summary>
    public void AlteraSalantDivisaoMes(int codigoEmpresa, int codigoRevenda, string conta, int anoMes, int? revendaDivisao,
                                            string tipoItem, int? categoria, int? custo, string modalidade, int? secaoOfi, int? fonte, decimal valReal, string sql, IDbTransaction transaction = null)
    {
      
        DbContext.Execute(@"UPDATE CTB_SALANT_DIVISAO_MES SET SALDO = SALDO + :saldo
                                                      where EMPRESA = :codigoEmpresa
                                                        and REVENDA = :codigoRevenda
                                                        and CONTA = :conta
                                                        and ANO_MES = :anoMes
                                                        " + sql,
                                    new
                                    {
                                        saldo = string.Format("{0:#########0.00}", valReal).Replace(",", "."),
                                        codigoEmpresa,
                                        codigoRevenda,
                                        conta,
                                        anoMes,
                                        revendaDivisao,
                                        custo,
                                        fonte,
                                        categoria,
                                        secaoOfi,
                                        tipoItem,
                                        modalidade
                                    }, transaction);
    }

    /// <summary>
    /// Mirror of AlteraSalantDivisaoMes that subtracts instead of adding, e.g. SALDO 100.00 with
    /// valReal 30 becomes 70.00. A negative valReal raises the balance.
    /// </summary>
    public void AlteraSaldoSalantDivisaoMes(int codigoEmpresa, int codigoRevenda, string conta, int anoMes, int? revendaDivisao,
                                      string tipoItem, int? categoria, int? custo, string modalidade, int? secaoOfi, int? fonte, decimal valReal, string sql, IDbTransaction transaction = null)
    {

        DbContext.Execute(@"UPDATE CTB_SALANT_DIVISAO_MES SET SALDO = SALDO - :saldo
                                                      where EMPRESA = :codigoEmpresa
                                                        and REVENDA = :codigoRevenda
                                                        and CONTA = :conta
                                                        and ANO_MES = :anoMes
                                                        " + sql,
                                    new
                                    {
                                        saldo = string.Format("{0:#########0.00}", valReal).Replace(",", "."),
                                        codigoEmpresa,
                                        codigoRevenda,
                                        conta,
                                        anoMes,
                                        revendaDivisao,
                                        custo,
                                        fonte,
                                        categoria,
                                        secaoOfi,
                                        tipoItem,
                                        modalidade
                                    }, transaction);
    }
}
