/*
 * Builds the consolidated parts purchasing-support report. It lists outgoing quantities per item
 * and branch for a date range, next to the counter-available stock. SelecionaTipoTransacao feeds a
 * multi-choice selector of transaction types, whose chosen codes can come back as the exclusion
 * filter. ObterDadosRelatorio assembles and runs the SQL from the filter.
 * GeraRelatorioApoioComprasConsolidado normalizes the dates, gets or reuses the rows, builds one
 * column per branch between "Tipo" and "Total" and hands everything to
 * AutoShopApoioComprasConsolidadoReport for rendering to bytes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;

using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Oficina.Relatorios.AutoShop.Modulo
{
    public class AutoShopApoioComprasConsolidadoModulo : BaseModulo
    {
        /// <summary>
        /// Lists transaction types of the requested Tipo, restricted to SUBTIPO_TRANSACAO 'N',
        /// keyed by the Tipo column, with the codes in pFiltro.Selecionados passed as the current
        /// selection.
        /// </summary>
        public SelRegistro SelecionaTipoTransacao(SelTipoTransacaoModel pFiltro)
        {  
            SelRegistro registro = new SelRegistro
            {
                fChaveTipoString = true,
                fSeparadorCampo = "",                                   //Separador dos campos o Default é ';'
                fCampoChave = "Tipo",
                Colunas = new string[] { "Tipo", "Descrição" },  //nome da coluna de um dataset que foi carregado na execução do CommandText definido
                fCommandText = @"SELECT TIPO_TRANSACAO Tipo, DES_TIPO_TRANSACAO Descricao 
                                    FROM FAT_TIPO_TRANSACAO 
                                   WHERE TIPO = '" + pFiltro.Tipo?.Replace("'", "''") + @"'
                                     AND SUBTIPO_TRANSACAO = 'N' ",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };
            // The query is run here, so the registro returned is the executed one.
            registro.execute();
            return registro;
        }
        /// <summary>
        /// Returns one row per empresa/revenda/item with its summed outgoing quantity and available
        /// quantity. Optional filters are added only when the matching filter field is set.
        /// </summary>
        public List<AutoShopApoioComprasConsolidadoModel> ObterDadosRelatorio(AutoShopApoioComprasConsolidadoFiltroModel pFiltro)
        {
            var wCondicionalEmpresaRevenda = string.Empty;
            var wCondicionalTipoTransacao = string.Empty;

            // Although named for branches, this string gathers every filter on the outer query:
            // branch, item code, item key, category and group. All of them land in the outer WHERE
            // after PIE.SITUACAO = 'A'.
            if (!string.IsNullOrEmpty(pFiltro.EmpresasRevendas))
            {
                wCondicionalEmpresaRevenda += $" AND {CNPUtils.SQLChaveCompostaCNPUtils(pFiltro.EmpresasRevendas, "PIR.EMPRESA;PIR.REVENDA", ".", ",", "N;N")}";
            }

            if (!string.IsNullOrEmpty(pFiltro.ItemEstoquePub))
            {
                // The :ItemEstoquePub and :ItemEstoque placeholders, like :DtaInicial and
                // :DtaFinal, are not filled in here; pFiltro is passed with the SQL to
                // DbContext.ObterLista.
                wCondicionalEmpresaRevenda += " AND PIE.ITEM_ESTOQUE_PUB LIKE '%' || :ItemEstoquePub || '%'";
            }

            if (pFiltro.ItemEstoque != null)
            {
                wCondicionalEmpresaRevenda += " AND PIE.ITEM_ESTOQUE = :ItemEstoque";
            }

            if (!string.IsNullOrEmpty(pFiltro.Categoria))
            {
                wCondicionalEmpresaRevenda += $" AND {CNPUtils.SQLChaveCompostaCNPUtils(pFiltro.Categoria, "PIE.EMPRESA;PIE.CATEGORIA", ".", ",", "N;N")}";
            }

            if (!string.IsNullOrEmpty(pFiltro.Grupo))
            {
                wCondicionalEmpresaRevenda += $" AND {CNPUtils.SQLChaveCompostaCNPUtils(pFiltro.Grupo, "PIE.MARCA;PIE.GRUPO", ".", ",", "S;N")}";
            }

            if (!string.IsNullOrEmpty(pFiltro.TipoTransacaoSaida))
            {
                // Unlike the other filters, the chosen transaction types go inside the SAIDA
                // subquery as a NOT IN list. They are removed from the summed quantities, not from
                // the item list.
                wCondicionalTipoTransacao = $" AND {CNPUtils.AjustaInSelect("FTT.TIPO_TRANSACAO", pFiltro.TipoTransacaoSaida, " NOT IN ", 995, true)} ";
            }

            // The formula is wrapped in COALESCE and a cast to numeric(15,2), so a missing value
            // shows as 0. The same text is repeated in GROUP BY because it is not an aggregate.
            string formulaQuantidadeDisponivelBalcao = $@" CAST ( COALESCE( { FormulasGerais.FormulaDisponivelBalcao } , 0 ) as numeric (15,2) ) ";

            // With SomenteMovimentados, INNER JOIN drops items with no qualifying outgoing
            // movement in the period. Otherwise LEFT JOIN keeps them, and the outer COALESCE turns
            // their missing SAIDA quantity into a QtdSaida of 0.
            string tipoJoin = pFiltro.SomenteMovimentados ? " INNER JOIN " : " LEFT JOIN ";

            string wSql = $@"SELECT 
                            PIR.EMPRESA Empresa, 
                            PIR.REVENDA Revenda, 
                            PIE.GRUPO Grupo, 
                            PIE.CATEGORIA Categoria, 
                            PG.DES_GRUPO DesGrupo, 
                            PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                            PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
                            SUM(COALESCE(SAIDA.QUANTIDADE, 0)) QtdSaida, 
                            {formulaQuantidadeDisponivelBalcao} QuantidadeDisponivel
                        FROM 
                            PEC_ITEM_ESTOQUE PIE 
                            JOIN PEC_ITEM_REVENDA PIR ON PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                            {tipoJoin} (
                            SELECT 
                                SUM(COALESCE(FMI.QUANTIDADE, 0)) QUANTIDADE, 
                                FMI.ITEM_ESTOQUE, 
                                FMC.REVENDA, 
                                FMC.EMPRESA 
                            FROM 
                                FAT_MOVIMENTO_CAPA FMC 
                                INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (
                                FMC.EMPRESA = FMI.EMPRESA 
                                AND FMC.REVENDA = FMI.REVENDA 
                                AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                                AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                                AND FMC.CONTADOR = FMI.CONTADOR) 
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
                            WHERE 
                                FTT.TIPO = 'S'
                                AND FMC.STATUS = 'F'
                                AND FTT.SUBTIPO_TRANSACAO = 'N'
                                {wCondicionalTipoTransacao}
                                AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial AND :DtaFinal
                            GROUP BY 
                                FMI.ITEM_ESTOQUE, 
                                FMC.REVENDA, 
                                FMC.EMPRESA) SAIDA ON (PIR.ITEM_ESTOQUE = SAIDA.ITEM_ESTOQUE AND PIR.REVENDA = SAIDA.REVENDA AND PIR.EMPRESA = SAIDA.EMPRESA) 
                            INNER JOIN PEC_GRUPO PG ON (PIE.GRUPO = PG.GRUPO AND PIE.MARCA = PG.MARCA) 
                        WHERE 
                            PIE.SITUACAO = 'A'
                            {wCondicionalEmpresaRevenda}
                        GROUP BY
                            PIR.EMPRESA, 
                            PIR.REVENDA, 
                            PIE.GRUPO, 
                            PIE.CATEGORIA, 
                            PG.DES_GRUPO, 
                            PIE.ITEM_ESTOQUE_PUB, 
                            PIE.DES_ITEM_ESTOQUE,
                            {formulaQuantidadeDisponivelBalcao}
                        ORDER BY 
                            PIE.GRUPO, 
                            PIE.ITEM_ESTOQUE_PUB, 
                            PIR.EMPRESA, 
                            PIR.REVENDA";

            // Rows are ordered by group, then item code, then empresa and revenda.
            return DbContext.ObterLista<AutoShopApoioComprasConsolidadoModel>(wSql, pFiltro);
        }

        /// <summary>
        /// Produces the report file bytes. It writes the normalized dates back into the caller's
        /// FiltroPesquisa object.
        /// </summary>
        public byte[] GeraRelatorioApoioComprasConsolidado(AutoShopApoioComprasConsolidadoRelatorioModel relatorio)
        {
            // PrimeiraHora and UltimaHora are applied before any query, so :DtaInicial and
            // :DtaFinal are bound with the adjusted values.
            relatorio.FiltroPesquisa.DtaInicial = relatorio.FiltroPesquisa.DtaInicial.PrimeiraHora();
            relatorio.FiltroPesquisa.DtaFinal = relatorio.FiltroPesquisa.DtaFinal.UltimaHora();

            // Rows already supplied in the request are used as-is. Only a null or empty list
            // triggers a database query.
            List<AutoShopApoioComprasConsolidadoModel> dadosRelatorio =
                relatorio.DadosRelatorio == null || relatorio.DadosRelatorio.Count == 0
                ? ObterDadosRelatorio(relatorio.FiltroPesquisa)
                : relatorio.DadosRelatorio;

            // An empty result raises BeltaroException with code 412 instead of rendering an empty
            // report.
            if (dadosRelatorio == null || dadosRelatorio.Count == 0)
                throw new BeltaroException("Nenhum registro foi encontrado.", "", null, 412);

            List<FiltroRelatorioBaseModel> filtroColunas = new List<FiltroRelatorioBaseModel>
            {
                new FiltroRelatorioBaseModel
                {
                    Field = "Tipo",
                    Header = "Tipo",
                    Width = 100f
                }
            };

            // Without a branch filter, the branches found in the data become the columns.
            var lojas = string.IsNullOrEmpty(relatorio.FiltroPesquisa.EmpresasRevendas)
                ? dadosRelatorio.Select(x => x.Empresa + "." + x.Revenda).Distinct()
                : relatorio.FiltroPesquisa.EmpresasRevendas.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Branch columns are sorted as strings, so "10.1" comes before "2.1". Split entries
            // from the filter are not trimmed or deduplicated, so a repeated branch in the filter
            // yields a repeated column. Only the data-derived list goes through Distinct.
            foreach (var loja in lojas.OrderBy(x => x))
            {
                filtroColunas.Add(new FiltroRelatorioBaseModel
                {
                    Field = loja.ToString(),
                    Header = loja.ToString(),
                    Width = 100f
                });
            }

            // "Total" is always the last column, after every branch column.
            filtroColunas.Add(new FiltroRelatorioBaseModel
            {
                Field = "Total",
                Header = "Total Geral",
                Width = 100f
            });

            // The column layout is built fresh here. Any FiltroRelatorio sent in the request is
            // not carried over.
            AutoShopApoioComprasConsolidadoRelatorioModel relatorioModel = new AutoShopApoioComprasConsolidadoRelatorioModel
            {
                DadosRelatorio = dadosRelatorio,
                FiltroRelatorio = filtroColunas,
                FiltroPesquisa = relatorio.FiltroPesquisa
            };

            AutoShopApoioComprasConsolidadoReport report = new AutoShopApoioComprasConsolidadoReport();
            return report.GeraRelatorio(relatorioModel);
        }
    }
}
