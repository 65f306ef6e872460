/*
 * Builds and runs the SQL behind the chart reports: invoiced movement headers (one row each or
 * grouped by month), monthly salesperson objectives, and lost sales. Each method asks DbContext
 * whether the database is SQL Server, picks dialect-specific date and year-month expressions, and
 * interpolates the filters straight into the query text. The filters are company/branch keys from
 * Bandeiras, optional salesperson keys and a date range. The two movement queries share the same
 * joins and WHERE clause and differ only in aggregation. The only state they share is DbContext
 * and funcoesGerais, and every method ends with DbContext.ObterLista.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Caching.Memory;
using MelveLin.Seguranca;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        private const int CodigoStatusWarning = 412;

        /// <summary>
        /// Returns one row per finalised invoice header. The net value is TOT_NOTA_FISCAL minus
        /// VALDESCONTO, with a null discount counted as 0. For example, a total of 1000 with a
        /// discount of 100 gives TotalPecas 900 when TT.TIPO is 'S' and -900 otherwise, so summing
        /// the rows nets both kinds against each other. LucroBruto also subtracts TOT_CUSTO_MEDIO:
        /// with a cost of 600 it is 300 or -300. The origin filter is added only when sintetico is
        /// true.
        /// </summary>
        private List<RelatorioDetalhadoGraficosModel> ConsultaDetalhesRelatorioGraficos(FiltroRelatorioDetalhadoGraficosModel dadosPesquisa, bool sintetico)
        {
            // Any provider other than SQL Server is treated as Oracle, and DataPSql receives this
            // name to render the date-range literals.
            string Formato = this.DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // FMCO is the header named by FATOPERACAO_ORIGINAL. The COALESCE joins take the
            // contact, user, company and branch from that original when it exists and fall back to
            // the current header, so a document raised from another is attributed to the
            // original's contact and seller. Forca is 'E' for sellers with EXTERNO = 'S',
            // otherwise the department IDENTIFICACAO, and it is null when no seller matched. The
            // EXISTS drops headers that have no item row matching all six key columns. Origem has
            // its single quotes doubled before it goes inside the literal.
            string Consulta = $@" SELECT
							FMC.NUMERO_NOTA_FISCAL Numero,
							FMC.SERIE_NOTA_FISCAL Serie,
							FMC.TIPO_TRANSACAO Transacao,
							FMC.EMPRESA Empresa,
							FMC.REVENDA Revenda,
							FMC.CONTADOR Contador,
							FMC.DTA_ENTRADA_SAIDA Data,
							CASE WHEN
								TT.TIPO = 'S'
							THEN
								(FMC.TOT_NOTA_FISCAL) - (COALESCE(FMC.VALDESCONTO,0))
							ELSE
								((FMC.TOT_NOTA_FISCAL) - (COALESCE(FMC.VALDESCONTO,0))) *-1
							END TotalPecas,
							(CASE WHEN
								FV.EXTERNO = 'S'
							THEN
								'E'
							ELSE
								GD.IDENTIFICACAO
							END) Forca,
							FS.DES_SEGMENTO DescricaoSegmento,
							FMC.CLIENTE Cliente,
							FC.NOME Nome,
							CASE WHEN
								TT.TIPO = 'S'
							THEN
								(FMC.TOT_NOTA_FISCAL) - (coalesce(FMC.VALDESCONTO,0)) - (FMC.TOT_CUSTO_MEDIO)
							ELSE
								((FMC.TOT_NOTA_FISCAL) - (coalesce(FMC.VALDESCONTO,0)) - (FMC.TOT_CUSTO_MEDIO)) * -1
							END LucroBruto
						FROM
							FAT_MOVIMENTO_CAPA FMC
						LEFT JOIN
							FAT_MOVIMENTO_CAPA FMCO ON FMCO.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL
							AND FMCO.EMPRESA = FMC.EMPRESA
							AND FMCO.REVENDA = FMC.REVENDA
						LEFT JOIN
							CAC_CONTATO CAC ON(CAC.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)
							AND CAC.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)
							AND CAC.CONTATO = COALESCE(FMCO.CONTATO, FMC.CONTATO))
						LEFT JOIN FAT_VENDEDOR FV
							ON(FV.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)
							AND FV.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)
							AND FV.USUARIO = COALESCE(FMCO.USUARIO, FMC.USUARIO))
						LEFT JOIN GER_DEPARTAMENTO GD
							ON(GD.EMPRESA = FV.EMPRESA
							AND GD.REVENDA = FV.REVENDA
							AND GD.DEPARTAMENTO = FV.DEPARTAMENTO),
							FAT_TIPO_TRANSACAO TT,
							FAT_CLIENTE FC
						LEFT JOIN FAT_SEGMENTO FS
							ON FS.SEGMENTO = FC.SEGMENTO_PADRAO,
							FAT_CATEGORIA_CLIENTE FCC
						WHERE
							FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
							AND FMC.STATUS = 'F'
							AND {funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, "FMC.EMPRESA;FMC.REVENDA", ".", ",", "")}
							{(!string.IsNullOrEmpty(dadosPesquisa.DadosConsulta.Vendedor) ? " AND " + funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(dadosPesquisa.DadosConsulta.Vendedor, "FV.EMPRESA;FV.REVENDA;FV.VENDEDOR", ".", ",", "") + " " : string.Empty)}
							{(sintetico ? $@"AND CAC.ORIGEM = '{$"{dadosPesquisa.Origem}".Replace("'", "''")}'" : string.Empty)}
						  AND ((TT.TIPO = 'S'
							AND TT.SUBTIPO_TRANSACAO IN ('N', 'I'))
							OR (TT.TIPO = 'E'
							  AND TT.SUBTIPO_TRANSACAO = 'D'))
							AND FC.CLIENTE = FMC.CLIENTE
							AND FCC.CATEGORIA = FC.CATEGORIA
							AND FMC.DTA_ENTRADA_SAIDA BETWEEN {FENLEMEXUtils.DataPSql(dadosPesquisa.DataInicial, Formato)}
							AND {FENLEMEXUtils.DataPSql(dadosPesquisa.DataFinal, Formato)}
							AND exists(select
										FMI.NUMERO_NOTA_FISCAL
									from
										FAT_MOVIMENTO_ITEM FMI
									where
										FMC.EMPRESA = FMI.EMPRESA
										and FMC.REVENDA = FMI.REVENDA
										and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
										and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
										and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
										and FMC.CONTADOR = FMI.CONTADOR)";

            // No parameters are passed, so every filter value is already embedded in the query
            // text.
            return DbContext.ObterLista<RelatorioDetalhadoGraficosModel>(Consulta);
        }

        /// <summary>
        /// Aggregates the same filtered headers by year-month, transaction type, origin, force and
        /// segment. Because TT.TIPO is a group key, the two kinds never share a row. For example,
        /// three 'S' invoices in one month give Notas 3, and two invoices of another type give a
        /// separate row with Notas -2 and negated sums. When origem is null, no origin condition is
        /// written. Otherwise its single char is placed between quotes as is. Rows are ordered only
        /// by TT.TIPO.
        /// </summary>
        private List<RelatorioGraficosModel> ConsultaRelatoriosGraficos(FiltroRelatorioGraficosModel dadosPesquisa, char? origem = null)
        {
            // This flag chooses both the AnoMes expression in the SELECT and the identical one in
            // the GROUP BY. The two must stay textually equal because the alias cannot be grouped
            // on.
            bool foiEscolhidoBancoSql = this.DbContext.IsSqlServer();
            // Both dialect expressions concatenate the four-digit year with the zero-padded month,
            // so March 2024 becomes 202403.
            string Formato = foiEscolhidoBancoSql ? "SQLSERVER" : "ORACLE";

            string Consulta = $@"SELECT
						TT.TIPO Tipo,
						CAC.ORIGEM Origem,
						CASE WHEN
							TT.TIPO = 'S'
						THEN
							(SUM(FMC.TOT_NOTA_FISCAL) - SUM(COALESCE(FMC.VALDESCONTO,0)))
						ELSE
							(SUM(FMC.TOT_NOTA_FISCAL) - SUM(COALESCE(FMC.VALDESCONTO,0)) ) * -1
						END ValorTotal,
						CASE
							WHEN TT.TIPO = 'S'
						THEN
							((sum(FMC.TOT_NOTA_FISCAL) - sum(coalesce(FMC.VALDESCONTO,0))) - sum(FMC.TOT_CUSTO_MEDIO))
						ELSE
							((sum(FMC.TOT_NOTA_FISCAL) - sum(coalesce(FMC.VALDESCONTO,0))) - sum(FMC.TOT_CUSTO_MEDIO)) * -1
						END LucroBruto,
						CASE WHEN
							TT.TIPO = 'S'
						THEN
							COUNT(*)
						ELSE
							COUNT(*) * -1 END Notas,
							(CASE WHEN
								FV.EXTERNO = 'S'
							THEN
								'E'
							ELSE
								GD.IDENTIFICACAO
							END) Forca,
							FC.SEGMENTO_PADRAO Segmento,
							FS.DES_SEGMENTO DescricaoSegmento,
							{(foiEscolhidoBancoSql ? "CONCAT(YEAR(FMC.DTA_ENTRADA_SAIDA), FORMAT(FMC.DTA_ENTRADA_SAIDA, 'MM')) AnoMes" : "TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY') || TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM') AnoMes")}
					FROM
						FAT_MOVIMENTO_CAPA FMC
					LEFT JOIN
						FAT_MOVIMENTO_CAPA FMCO ON FMCO.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL
						AND FMCO.EMPRESA = FMC.EMPRESA
						AND FMCO.REVENDA = FMC.REVENDA
					LEFT JOIN
						CAC_CONTATO CAC ON(CAC.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)
						AND CAC.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)
						AND CAC.CONTATO = COALESCE(FMCO.CONTATO, FMC.CONTATO))
					LEFT JOIN FAT_VENDEDOR FV
						ON(FV.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)
						AND FV.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)
						AND FV.USUARIO = COALESCE(FMCO.USUARIO, FMC.USUARIO))
					LEFT JOIN GER_DEPARTAMENTO GD
						ON(GD.EMPRESA = FV.EMPRESA
						AND GD.REVENDA = FV.REVENDA
						AND GD.DEPARTAMENTO = FV.DEPARTAMENTO),
						FAT_TIPO_TRANSACAO TT,
						FAT_CLIENTE FC
					LEFT JOIN FAT_SEGMENTO FS
						ON FS.SEGMENTO = FC.SEGMENTO_PADRAO,
						FAT_CATEGORIA_CLIENTE FCC
					WHERE
						FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
						AND FMC.STATUS = 'F'
						AND {funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, "FMC.EMPRESA;FMC.REVENDA", ".", ",", "")}

						{(!string.IsNullOrEmpty(dadosPesquisa.DadosConsulta.Vendedor) ? " AND " + funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(dadosPesquisa.DadosConsulta.Vendedor, "FV.EMPRESA;FV.REVENDA;FV.VENDEDOR", ".", ",", "") + " " : string.Empty)}

						{(origem.HasValue ? $"AND CAC.ORIGEM = '{origem.Value}'" : "")}

						AND((TT.TIPO = 'S'  AND TT.SUBTIPO_TRANSACAO IN('N', 'I')) OR(TT.TIPO = 'E' AND TT.SUBTIPO_TRANSACAO = 'D'))
						AND FC.CLIENTE = FMC.CLIENTE
						AND FCC.CATEGORIA = FC.CATEGORIA
						AND FMC.DTA_ENTRADA_SAIDA BETWEEN {FENLEMEXUtils.DataPSql(dadosPesquisa.DataInicial, Formato)}
						AND {FENLEMEXUtils.DataPSql(dadosPesquisa.DataFinal, Formato)}
						AND exists(select
										FMI.NUMERO_NOTA_FISCAL
									from
										FAT_MOVIMENTO_ITEM FMI
									where
										FMC.EMPRESA = FMI.EMPRESA
										and FMC.REVENDA = FMI.REVENDA
										and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
										and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
										and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
										and FMC.CONTADOR = FMI.CONTADOR)
					GROUP BY
						{(foiEscolhidoBancoSql ? $"CONCAT(YEAR(FMC.DTA_ENTRADA_SAIDA), FORMAT(FMC.DTA_ENTRADA_SAIDA, 'MM'))," : "TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY') || TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM'),")}
						TT.TIPO,
						CAC.ORIGEM,
						(CASE WHEN
							FV.EXTERNO = 'S'
						THEN
							'E'
						ELSE
							GD.IDENTIFICACAO
						END),
						FC.SEGMENTO_PADRAO,
						FS.DES_SEGMENTO
					ORDER BY
						TT.TIPO";


            return DbContext.ObterLista<RelatorioGraficosModel>(Consulta);
        }

        /// <summary>
        /// Reads the objectives for the single month in periodo.Data, formatted as yyyyMM and
        /// compared unquoted with ANO_MES. Inner joins drop objectives whose seller or department
        /// is missing, and only departments identified as 'B' or 'T' or sellers with EXTERNO = 'S'
        /// are kept. LUC_OBJETIVO_VALOR is also a group key. So two sellers of one force with 500
        /// each give one row with LucroObjetivo 500 and LucroObjetivoTotal 1000, while values of
        /// 500 and 700 give two rows.
        /// </summary>
        private List<ObjetivoMensalModel> ConsultaObjetivosPorMes(FiltroConsultaGraficosModel filtro, PeriodoMensalModel periodo)
        {
            var consulta = $@"select
						(CASE WHEN
							FV.EXTERNO = 'S'
						THEN
							'E'
						ELSE
							GD.IDENTIFICACAO
						END) Forca,
						SUM(COALESCE(FOV.VAL_OBJETIVO,0)) FaturamentoObjetivoTotal, 
						SUM(COALESCE(FOV.LUC_OBJETIVO_VALOR,0)) LucroObjetivoTotal,
						FOV.LUC_OBJETIVO_VALOR LucroObjetivo
					from
						FAT_OBJETIVO_VENDEDOR FOV, 
						FAT_VENDEDOR FV, 
						GER_DEPARTAMENTO GD 
					where
						FV.EMPRESA = FOV.EMPRESA 
						AND FV.REVENDA = FOV.REVENDA 
						AND FV.VENDEDOR = FOV.VENDEDOR 
						AND GD.EMPRESA = FV.EMPRESA 
						AND GD.REVENDA = FV.REVENDA 
						AND GD.DEPARTAMENTO = FV.DEPARTAMENTO 
						AND (GD.IDENTIFICACAO IN ('B', 'T') OR FV.EXTERNO = 'S')
						AND FOV.ANO_MES = {periodo.Data:yyyyMM}
						AND {funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(filtro.Bandeiras, "FOV.EMPRESA;FOV.REVENDA", ".", ",", "")}
						{(!string.IsNullOrEmpty(filtro.Vendedor) ? " AND " + funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(filtro.Vendedor, "FV.EMPRESA;FV.REVENDA;FV.VENDEDOR", ".", ",", "") + " " : string.Empty)}
					group by
						FOV.ANO_MES,
						(CASE WHEN
							FV.EXTERNO = 'S'
						THEN
							'E'
						ELSE
							GD.IDENTIFICACAO END),
						LUC_OBJETIVO_VALOR";

            return DbContext.ObterLista<ObjetivoMensalModel>(consulta);
        }

        /// <summary>
        /// Counts lost sales and sums their value per month, motive, department, seller, company
        /// and branch, keeping only motives with TIPO_MOTIVO 'P'. The value is PRECO_PUBLICO times
        /// QUANTIDADE, with nulls counted as 0. For example, records of 3 units at 10 and 1 unit at
        /// 50 under the same keys give VendasPerdidas 2 and ValorPerda 80. Every join is an inner
        /// join, so records without a matching motive, seller or department are left out.
        /// </summary>
        public List<RelatorioVendasPerdidas> BuscaVendasPerdidas(FiltroRelatorioGraficosModel dadosPesquisa)
        {
            bool usaSqlServer = this.DbContext.IsSqlServer();
            // As in the other queries, this only decides how DataPSql renders the bounds of the
            // BETWEEN on DTA_VENDA_PERDIDA.
            string Formato = usaSqlServer ? "SQLSERVER" : "ORACLE";

            // Each dialect branch of the AnoMes expression carries its own trailing comma, in both
            // the SELECT and the GROUP BY, so the column list stays valid whichever branch is
            // chosen. The company/branch filter applies to PVP, while the optional salesperson
            // filter applies to FV.
            var consulta = $@"SELECT COUNT(*) VendasPerdidas,
							  GM.IDENTIFICACAO Identificacao,
							  GM.DES_MOTIVO DescMotivo,
							  SUM(COALESCE(PVP.PRECO_PUBLICO,0) *COALESCE(PVP.QUANTIDADE,0)) ValorPerda,
							  {(usaSqlServer ? "CONCAT(YEAR(PVP.DTA_VENDA_PERDIDA), FORMAT(PVP.DTA_VENDA_PERDIDA, 'MM')) AnoMes, " : "TO_CHAR(PVP.DTA_VENDA_PERDIDA, 'YYYY') || TO_CHAR(PVP.DTA_VENDA_PERDIDA, 'MM') AnoMes, ")}
							  GD.DEPARTAMENTO Departamento,
							  GD.NOME NomeDepartamento,
							  FV.VENDEDOR Vendedor,
							  FV.NOME NomeVendedor,
							  GM.EMPRESA Empresa,
							  GM.REVENDA Revenda
							 FROM PEC_VENDA_PERDIDA PVP,
							  GER_MOTIVO GM,
							  FAT_VENDEDOR FV,
							  GER_DEPARTAMENTO GD
						    WHERE PVP.DTA_VENDA_PERDIDA BETWEEN  {FENLEMEXUtils.DataPSql(dadosPesquisa.DataInicial, Formato)}
							  AND {FENLEMEXUtils.DataPSql(dadosPesquisa.DataFinal, Formato)}
							  AND {funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, "PVP.EMPRESA;PVP.REVENDA", ".", ",", "")}
							  AND GM.EMPRESA = PVP.EMPRESA
							  AND GM.REVENDA = PVP.REVENDA
							  AND GM.MOTIVO = PVP.MOTIVO
							  AND GM.TIPO_MOTIVO = 'P'
							  AND FV.EMPRESA = PVP.EMPRESA
							  AND FV.REVENDA = PVP.REVENDA
							  AND FV.VENDEDOR = PVP.VENDEDOR
							  AND GD.EMPRESA = FV.EMPRESA
							  AND GD.REVENDA = FV.REVENDA
							  AND GD.DEPARTAMENTO = FV.DEPARTAMENTO
							  {(!string.IsNullOrEmpty(dadosPesquisa.DadosConsulta.Vendedor) ? " AND " + funcoesGerais.SQLChaveCompostaFENLEMEXUtilsV2(dadosPesquisa.DadosConsulta.Vendedor, "FV.EMPRESA;FV.REVENDA;FV.VENDEDOR", ".", ",", "") + " " : string.Empty)}
							  GROUP BY
							  {(usaSqlServer ? "CONCAT(YEAR(PVP.DTA_VENDA_PERDIDA), FORMAT(PVP.DTA_VENDA_PERDIDA, 'MM')), " : "TO_CHAR(PVP.DTA_VENDA_PERDIDA, 'YYYY') || TO_CHAR(PVP.DTA_VENDA_PERDIDA, 'MM'), ")}
							  GM.IDENTIFICACAO,
							  GM.DES_MOTIVO,
							  GD.DEPARTAMENTO,
							  GD.NOME,
							  FV.VENDEDOR,
							  FV.NOME,
							  GM.EMPRESA,
							  GM.REVENDA
							  ORDER BY GM.IDENTIFICACAO";

            // Ordered only by motive identification, so rows within one motive come in no set
            // order.
            return DbContext.ObterLista<RelatorioVendasPerdidas>(consulta);
        }
    }
}
