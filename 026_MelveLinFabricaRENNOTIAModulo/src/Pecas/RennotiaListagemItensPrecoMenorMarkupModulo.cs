/*
 * Lists the stock items of one company and branch whose current public price is below a chosen
 * cost base raised by a markup percentage. Pesquisar checks the markup and builds one SQL text
 * from a fixed select plus optional filter fragments. It runs that SQL through DbContext, and
 * BuildResponse then maps each row. For each row, CalculateValues recomputes the markup price and
 * shortfall in C#, and BuscaAliquotaIcms runs one extra query for each row that has a last sale
 * date. The SQL filter uses the markup as a fraction rounded to two places, while the C# figures
 * use it unrounded.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.Pecas;

public class RennotiaListagemItensPrecoMenorMarkupModulo(IMelveLinDbContext dbContext = null) : BaseModulo(dbContext)
{
    /// <summary>
    /// Returns null without touching the database when no date is given. Otherwise it reads the
    /// item line's ICMS rate, with null read as 0, from the invoice that has the highest number
    /// among that item's sale-type ('S') invoices on exactly that date. The outer query pins only
    /// the invoice number and the date, so lines from other series or transaction types with the
    /// same number can also match.
    /// </summary>
    public double? BuscaAliquotaIcms(int empresa, int revenda, int itemEstoque, DateTime? dtaEntradaSaida)
    {
        return dtaEntradaSaida.HasValue
            ? DbContext.ExecuteScalar<double?>(
                $@"SELECT COALESCE(FMI.ALIQUOTA_ICMS, 0)
                                FROM FAT_MOVIMENTO_ITEM FMI LEFT JOIN FAT_MOVIMENTO_CAPA FMC
                                     ON (FMC.EMPRESA = FMI.EMPRESA
                                     AND FMC.REVENDA = FMI.REVENDA
                                     AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                     AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                     AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                     AND FMC.CONTADOR = FMI.CONTADOR)
                               WHERE FMI.EMPRESA = :empresa
                                 AND FMI.REVENDA = :revenda
                                 AND FMI.ITEM_ESTOQUE = :itemEstoque
                                 AND FMC.DTA_ENTRADA_SAIDA = :dtaEntradaSaida
                                 AND FMC.NUMERO_NOTA_FISCAL = (SELECT MAX(FMC.NUMERO_NOTA_FISCAL)
                                                                 FROM FAT_MOVIMENTO_ITEM FMI LEFT JOIN FAT_MOVIMENTO_CAPA FMC
                                                                      ON (FMC.EMPRESA = FMI.EMPRESA
                                                                      AND FMC.REVENDA = FMI.REVENDA
                                                                      AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                                      AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                                      AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                                      AND FMC.CONTADOR = FMI.CONTADOR)
                                                                      LEFT JOIN FAT_TIPO_TRANSACAO FTT
                                                                      ON FTT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                                WHERE FMI.EMPRESA = :empresa
                                                                  AND FMI.REVENDA = :revenda
                                                                  AND FMI.ITEM_ESTOQUE = :itemEstoque
                                                                  AND FMC.DTA_ENTRADA_SAIDA = :dtaEntradaSaida
                                                                  AND FTT.TIPO = 'S')",
                new { empresa, revenda, itemEstoque, dtaEntradaSaida })
            : null;
    }

    /// <summary>
    /// Runs the whole listing: validation, SQL assembly, query, then per-row calculation and
    /// sorting. The request's Markup is a percentage, for example 30 for 30%.
    /// </summary>
    public List<ResponsePesquisarModel> Pesquisar(RequestPesquisarModel model)
    {
        // Validation runs before any SQL is built, so an out-of-range markup never reaches the
        // database.
        ValidateMarkup(model.Markup);

        // Converts the percentage to a fraction for the SQL filter. Math.Round defaults to
        // rounding half to even, so a markup of 12.5 becomes 0.12 here, while CalculateValues
        // still applies 0.125.
        var idxMarkup = Math.Round((model.Markup / 100), 2);

        var query = BuildQuery(model);
        // The anonymous object's member names must match the :Empresa, :Revenda, :Categorias and
        // :idxMarkup placeholders used in the fragments from BuildQuery.
        var resultData = DbContext.ObterLista<ResultadoPesquisaModel>(query,
            new { model.Empresa, model.Revenda, model.Categorias, idxMarkup }, null, true, default, default, false);

        return BuildResponse(resultData, model);
    }

    /// <summary>
    /// Both ends are allowed, so 0 and 500 pass and 500.01 fails with status 412.
    /// </summary>
    private void ValidateMarkup(double markup)
    {
        if (markup is < 0 or > 500)
            throw new BeltaroException("Informe o percentual de markup entre 0 e 500.", null, 412);
    }

    /// <summary>
    /// Assembles the SQL in a fixed order: the select and joins, the company and branch WHERE, then
    /// the category, stock and price-base fragments.
    /// </summary>
    private string BuildQuery(RequestPesquisarModel model)
    {
        var query = new StringBuilder();

        // For each item, the last purchase date is the latest 'E' movement and the last sale date
        // is the latest 'S' movement. The public price comes from the price table set in the
        // branch parameters, falling back to the item's own column. The inner PIR select derives
        // the unit costs, cut to two decimals and 0 when quantity is not positive; for example, a
        // stock value of 100 over a quantity of 3 gives 33.33.
        query.Append(@"SELECT PIR.EMPRESA Empresa,
                                 PIR.REVENDA Revenda,
                                 PIE.ITEM_ESTOQUE ItemEstoque,
                                 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                 PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                 PIE.CATEGORIA Categoria,
                                 PIE.DIVCOD_RENNOTIA DivcodRennotia,
                                 (SELECT MAX(FMC.DTA_ENTRADA_SAIDA)
                                    FROM FAT_MOVIMENTO_ITEM FMI                              
                                         LEFT JOIN FAT_MOVIMENTO_CAPA FMC                         
                                            ON FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL     
                                            AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL       
                                            AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO             
                                            AND FMC.CONTADOR = FMI.CONTADOR                         
                                         LEFT JOIN FAT_TIPO_TRANSACAO FTT                         
                                            ON FTT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO             
                                   WHERE FMI.EMPRESA = PIR.EMPRESA                           
                                     AND FMI.REVENDA = PIR.REVENDA                           
                                     AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE                 
                                     AND FTT.TIPO = 'E'
                                     AND FMC.EMPRESA = FMI.EMPRESA
                                     AND FMC.REVENDA = FMI.REVENDA) DtaUltimaCompra,
                                 (SELECT MAX(FMC.DTA_ENTRADA_SAIDA)
                                    FROM FAT_MOVIMENTO_ITEM FMI                              
                                         LEFT JOIN FAT_MOVIMENTO_CAPA FMC                         
                                            ON FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL     
                                            AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL       
                                            AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO             
                                            AND FMC.CONTADOR = FMI.CONTADOR                         
                                         LEFT JOIN FAT_TIPO_TRANSACAO FTT                         
                                            ON FTT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO             
                                  WHERE FMI.EMPRESA = PIR.EMPRESA                           
                                    AND FMI.REVENDA = PIR.REVENDA                           
                                    AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE                 
                                    AND FTT.TIPO = 'S'
                                    AND FMC.EMPRESA = FMI.EMPRESA
                                    AND FMC.REVENDA = FMI.REVENDA) DtaUltimaVenda,
                                 PIR.CUSTO_MEDIO CustoMedio,
                                 PIR.CUSTO_CONTABIL CustoContabil,
                                 PIR.PRECO_REPOSICAO PrecoReposicao,
                                 COALESCE((
                                    SELECT PRECO 
                                      FROM PEC_TABELA_PRECO_ITEM ZZY
                                           INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = :Revenda
                                           AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA)
                                     WHERE ZZY.EMPRESA = PIE.EMPRESA
                                       AND ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE), PIE.PRECO_PUBLICO_ATUAL) PrecoPublicoAtual,
                                 PIR.QTD_CONTABIL QtdContabil,
                                 LOG.DTA_PROCESSAMENTO DtaProcessamento,
                                 USU.NOME NomeUsuario
                            FROM PEC_ITEM_ESTOQUE PIE
                                 LEFT JOIN (SELECT EMPRESA,
                                                   REVENDA,
                                                   ITEM_ESTOQUE,
                                                   QTD_CONTABIL,
                                                   VAL_ESTOQUE,
                                                   CASE 
                                                      WHEN QTD_CONTABIL > 0 THEN CAST(VAL_ESTOQUE / QTD_CONTABIL AS NUMERIC(17,2))
                                                      ELSE 0
                                                   END CUSTO_MEDIO,
                                                   CASE
                                                      WHEN QTD_CONTABIL > 0 THEN CAST(VAL_ESTOQUE_SEM_ICMSRET / QTD_CONTABIL AS NUMERIC(17,2))
                                                      ELSE 0                                          
                                                   END CUSTO_CONTABIL, ");

        // Picks the dialect for the replacement cost function; SQL Server needs scalar user
        // functions called with their schema prefix.
        if (DbContext.IsSqlServer())
            query.Append(" DBO.CUSTO_REPOS (EMPRESA, REVENDA, ITEM_ESTOQUE) PRECO_REPOSICAO ");
        else
            query.Append(" CUSTO_REPOS (EMPRESA, REVENDA, ITEM_ESTOQUE) PRECO_REPOSICAO ");

        // The WHERE filters on PIR columns, so items without a matching PEC_ITEM_REVENDA row drop
        // out despite the LEFT JOIN. The log and user joins only add the processing date and user
        // name when a 'PIE' log entry matches the item's price date.
        query.Append(@"FROM PEC_ITEM_REVENDA) PIR
                          ON (PIR.EMPRESA = PIE.EMPRESA
                         AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                        LEFT JOIN RENNOTIA_LOG LOG
                          ON LOG.EMPRESA = PIR.EMPRESA
                         AND LOG.REVENDA = PIR.REVENDA
                         AND LOG.DTA_PROCESSAMENTO = PIE.DTA_PRECO_ATUAL
                         AND LOG.IDENTIFICACAO = 'PIE'
                        LEFT JOIN GER_USUARIO USU
                          ON USU.USUARIO = LOG.USUARIO
                       WHERE PIR.EMPRESA = :Empresa
                         AND PIR.REVENDA = :Revenda ");

        // Each fragment starts with " AND " or is empty, so the fragments can be appended straight
        // after the WHERE clause in any combination.
        query.Append(BuildCategoryCondition(model.Categorias));
        query.Append(BuildStockOptionCondition(model.OpcaoEstoque));
        query.Append(BuildPriceBaseOptionCondition(model.OpcaoPrecoBase));

        return query.ToString();
    }

    /// <summary>
    /// When IsAny is false, no category filter is added; otherwise the request's array is bound as
    /// :Categorias.
    /// </summary>
    private string BuildCategoryCondition(int[] categories) => !categories.IsAny()
        ? string.Empty
        : " AND PIE.CATEGORIA IN :Categorias ";

    /// <summary>
    /// Option 0 keeps items with positive stock, option 1 keeps items with zero or negative stock,
    /// and any other value keeps all items.
    /// </summary>
    private string BuildStockOptionCondition(int stockOption) => stockOption switch
    {
        0 => " AND PIR.QTD_CONTABIL > 0 ",
        1 => " AND PIR.QTD_CONTABIL <= 0 ",
        _ => string.Empty,
    };

    /// <summary>
    /// Keeps rows whose public price, computed the same way as the select's PrecoPublicoAtual, is
    /// strictly below the base times (1 + idxMarkup). The base is average cost for 0, accounting
    /// cost for 1 and replacement cost for 2. For example, a base of 50 with an idxMarkup of 0.3
    /// gives 65, so a price of 60 is kept and 65 is not. Other option values add no price filter,
    /// yet CalculateValues treats them as replacement cost.
    /// </summary>
    private string BuildPriceBaseOptionCondition(int priceBaseOption) => priceBaseOption switch
    {
        0 => @" AND COALESCE((
                            SELECT PRECO 
                              FROM PEC_TABELA_PRECO_ITEM ZZY INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = :Revenda AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA) 
                             WHERE ZZY.EMPRESA = PIE.EMPRESA 
                               AND ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE), PIE.PRECO_PUBLICO_ATUAL) < (PIR.CUSTO_MEDIO + (PIR.CUSTO_MEDIO * :idxMarkup)) ",
        1 => @" AND COALESCE((
                            SELECT PRECO 
                              FROM PEC_TABELA_PRECO_ITEM ZZY INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = :Revenda AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA) 
                             WHERE ZZY.EMPRESA = PIE.EMPRESA 
                               AND ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE), PIE.PRECO_PUBLICO_ATUAL) < (PIR.CUSTO_CONTABIL + (PIR.CUSTO_CONTABIL * :idxMarkup)) ",
        2 => @" AND COALESCE((
                            SELECT PRECO 
                              FROM PEC_TABELA_PRECO_ITEM ZZY INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = :Revenda AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA) 
                             WHERE ZZY.EMPRESA = PIE.EMPRESA 
                               AND ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE), PIE.PRECO_PUBLICO_ATUAL) < (PIR.PRECO_REPOSICAO + (PIR.PRECO_REPOSICAO * :idxMarkup)) ",
        _ => string.Empty,
    };

    /// <summary>
    /// Maps each row one to one, adding the computed fields; the internal ItemEstoque code is used
    /// for the ICMS lookup but is not copied to the response.
    /// </summary>
    private List<ResponsePesquisarModel> BuildResponse(IEnumerable<ResultadoPesquisaModel> resultData, RequestPesquisarModel model)
    {
        var response = new List<ResponsePesquisarModel>();

        foreach (var item in resultData)
        {
            var calculatedValues = CalculateValues(item, model);

            response.Add(new ResponsePesquisarModel
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                ItemEstoquePub = item.ItemEstoquePub,
                DesItemEstoque = item.DesItemEstoque,
                Categoria = item.Categoria,
                DivcodRennotia = item.DivcodRennotia,
                DtaUltimaCompra = item.DtaUltimaCompra,
                DtaUltimaVenda = item.DtaUltimaVenda,
                CustoMedio = item.CustoMedio,
                CustoContabil = item.CustoContabil,
                PrecoReposicao = item.PrecoReposicao,
                PrecoPublicoAtual = item.PrecoPublicoAtual,
                SaldoEstoque = item.QtdContabil,
                DtaProcessamento = item.DtaProcessamento,
                NomeUsuario = item.NomeUsuario,
                AliquotaIcms = calculatedValues.AliquotaIcms,
                PrecoMarkup = calculatedValues.PrecoMarkup,
                ValorAbaixoUnitario = calculatedValues.ValorAbaixoUnitario,
                PercentualAbaixo = calculatedValues.PercentualAbaixo,
                ValorAbaixoTotal = calculatedValues.ValorAbaixoTotal,
            });
        }
        
        // Sorting happens after mapping, in ascending order of the public item code, so the SQL
        // needs no ORDER BY.
        return response.OrderBy(q => q.ItemEstoquePub).ToList();
    }

    /// <summary>
    /// Recomputes the markup figures in C# from the row's costs, using the unrounded markup, and
    /// fetches the ICMS rate.
    /// </summary>
    private (double? AliquotaIcms, double? PrecoMarkup, double? ValorAbaixoUnitario, double? PercentualAbaixo, double? ValorAbaixoTotal) CalculateValues(
        ResultadoPesquisaModel item,
        RequestPesquisarModel model)
    {
        // A null cost is treated as 0; the default arm covers option 2 and any unlisted option.
        var precoMarkup = (double)(model.OpcaoPrecoBase switch
        {
            0 => item.CustoMedio ?? 0,
            1 => item.CustoContabil ?? 0,
            _ => item.PrecoReposicao ?? 0,
        });

        // For example, a base of 50 with a markup of 30 gives 50 + 15 = 65.
        precoMarkup = precoMarkup + (precoMarkup * (model.Markup / 100));

        // A positive value means the public price is below the markup price; for example, 65 - 60
        // = 5. A null public price makes this value and the two that follow null.
        var valorAbaixoUnitario = (double?)precoMarkup - item.PrecoPublicoAtual;
        // Continuing the example, 5 / 65 * 100 ≈ 7.69. A zero markup price gives Infinity or NaN
        // here rather than throwing, because this is double division.
        var percentualAbaixo = valorAbaixoUnitario / precoMarkup * 100;
        // Scales the unit shortfall by the stock quantity, so 5 with a quantity of 4 gives 20; a
        // null quantity gives null.
        var valorAbaixoTotal = valorAbaixoUnitario * item.QtdContabil;
        // Keys the rate lookup on the last sale date, so an item never sold gets a null rate
        // without a query.
        var aliquotaIcms = BuscaAliquotaIcms(model.Empresa, model.Revenda, item.ItemEstoque, item.DtaUltimaVenda);

        return (aliquotaIcms, precoMarkup, valorAbaixoUnitario, percentualAbaixo, valorAbaixoTotal);
    }
}
