/*
 * Builds and runs parts report queries for purchases, stock and a seller's top customers. Each
 * query is assembled as a string and adapts its date and concatenation syntax to SQL Server or
 * Oracle according to DbContext.IsSqlServer. The branch filter comes from
 * funcoesGerais.SQLChaveCompostaCNPUtilsV2 over the chosen Bandeiras, and date limits come from
 * CNPUtils.DataPSql. The synthetic flag switches between totals grouped by year-month and one row
 * per item.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.VEP;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        public List<RelatorioCompraPecas> ConsultaRelatorioGraficoCompraPecas(FiltroRelatorioGraficosModel dadosPesquisa, bool sintetico)
        {
            bool configSQLServer = base.DbContext.IsSqlServer();
            // This string is passed to CNPUtils.DataPSql so that date literals match the connected
            // database.
            string paramSQLServerORACLE = configSQLServer ? "SQLSERVER" : "ORACLE";

            string selectSQL = "";

            if (sintetico)
            {
                // ValorTotal sums item totals minus discounts, with a null discount counted as 0.
                // AnoMes is the four-digit year followed by the two-digit month on both databases,
                // so it sorts chronologically as text.
                selectSQL = $@"SELECT (SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO,0)) ) as ValorTotal, FF.TIPO_FONTE as TipoFonte, 
									" + (configSQLServer ? "CONCAT(YEAR(FMC.DTA_ENTRADA_SAIDA), FORMAT(FMC.DTA_ENTRADA_SAIDA, 'MM')) as AnoMes" : "TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY') || TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM') as AnoMes ");
            }
            else
            {
                selectSQL = $@"SELECT FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
									  FMC.SERIE_NOTA_FISCAL as SerieNotaFiscal,
									  FMC.TIPO_TRANSACAO as TipoTransacao,
									  FMC.EMPRESA as Empresa,
								      FMC.REVENDA as Revenda,
								      FMC.CONTADOR as Contador,
								      FMC.DTA_ENTRADA_SAIDA as DtaEntradaSaida,
									  ((FMI.VAL_TOTAL_REAL_ITEM) - (COALESCE(FMI.VAL_DESCONTO, 0))) ValorTotal,
									  FMC.CLIENTE as Cliente,
								      FC.NOME as Nome,
									  PIE.ITEM_ESTOQUE as ItemEstoque,
									  PIE.ITEM_EDICAO as ItemEdicao,
									  FF.DES_FONTE as DesFonte,	
									  PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
									  FF.TIPO_FONTE as TipoFonte";
            }

                // Only finished invoices (STATUS 'F') count, with entry-type transactions (TIPO
                // 'E') of subtype 'N' or 'I' and sources of type 0, 1 or 3. The invoice date must
                // lie between DataInicial and DataFinal inclusive.
                selectSQL += $@" FROM FAT_MOVIMENTO_ITEM FMI,
							FAT_MOVIMENTO_CAPA FMC,
							FAT_FONTE FF,
							PEC_ITEM_ESTOQUE PIE,
							FAT_TIPO_TRANSACAO TT,
							FAT_CLIENTE FC	
						WHERE FMC.EMPRESA = FMI.EMPRESA
						  AND FMC.REVENDA = FMI.REVENDA
						  AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
						  AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
						  AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
						  AND FMC.CONTADOR = FMI.CONTADOR
						  AND FMI.EMPRESA = PIE.EMPRESA
						  AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
						  AND FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
						  AND FC.CLIENTE = FMC.CLIENTE
						  AND FMC.STATUS = 'F'
						  AND ({funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, $"FMC.EMPRESA;FMC.REVENDA", ".", ",", "")})
						  AND (TT.TIPO = 'E'
						  AND TT.SUBTIPO_TRANSACAO IN ('N', 'I')) 
						  AND FF.FONTE = FMC.FONTE
						  AND FF.TIPO_FONTE IN (0, 1, 3)
						  AND FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataPSql(dadosPesquisa.DataInicial, paramSQLServerORACLE)}
						  AND {CNPUtils.DataPSql(dadosPesquisa.DataFinal, paramSQLServerORACLE)}";

            // The synthetic query groups by the same year-month expression as its SELECT and by
            // TipoFonte, giving one row per month and source type. The detailed query has no
            // grouping or ordering.
            if (sintetico)
            {
                selectSQL += $" GROUP BY " + (configSQLServer ? " CONCAT(YEAR(FMC.DTA_ENTRADA_SAIDA), FORMAT(FMC.DTA_ENTRADA_SAIDA, 'MM'))," : " TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY') || TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM'),") +
                              @" FF.TIPO_FONTE
							 ORDER BY AnoMes";
            }

            var retorno = base.DbContext.ObterLista<RelatorioCompraPecas>(selectSQL);

            return retorno;
        }

        public List<RelatorioEstoquePecas> ConsultaRelatorioGraficoEstoquePecas(FiltroRelatorioGraficosModel dadosPesquisa, bool sintetico, int mesesCalculo)
        {
            bool configSQLServer = base.DbContext.IsSqlServer();
            string paramSQLServerORACLE = configSQLServer ? "SQLSERVER" : "ORACLE";

            string selectSQL = "";

            List<RelatorioEstoquePecas> listaBancoDados = new List<RelatorioEstoquePecas>();
            List<RelatorioEstoquePecas> listaRetorno = new List<RelatorioEstoquePecas>();
            // Each pass of the loop describes one month, counted back from DataFinal. When
            // mesesCalculo is 0 or less, the loop does not run and an empty list is returned.
            var mes = 0;

            for (mes = 0; mes < mesesCalculo; mes++)
            {
                if (sintetico)
                {
                    // AnoMes pads months below 10 with a zero, so year Y with MES 4 gives Y
                    // followed by "04", and MES 11 gives Y followed by "11". DtaSaida is the
                    // latest exit date found in the grouped rows.
                    selectSQL = $@"SELECT SUM(PEI.VAL_ESTOQUE) as CustoEstoque,
									(CASE WHEN (PEI.MES < 10) 
										  " + (configSQLServer ? $@"THEN CONCAT(PEI.ANO, '0', PEI.MES)
																ELSE CONCAT(PEI.ANO, PEI.MES) END) AnoMes," : $@"THEN PEI.ANO || '0' || PEI.MES 
																					ELSE PEI.ANO || PEI.MES END) AnoMes,") +
																				@"
									max(T1.VALOR) DtaSaida ";
                }
                else
                {
                    selectSQL = $@"SELECT PEI.VAL_ESTOQUE as CustoEstoque,
									(CASE WHEN (PEI.MES < 10) 
										  " + (configSQLServer ? @"THEN CONCAT(PEI.ANO, '0', PEI.MES) 
										  ELSE CONCAT(PEI.ANO, PEI.MES) END) as AnoMes," : @"THEN PEI.ANO || '0' || PEI.MES 
										  ELSE PEI.ANO || PEI.MES END) as AnoMes,") + $@"
								    PIE.ITEM_ESTOQUE as ItemEstoque, 
									PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
									PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
									PIE.ITEM_EDICAO as ItemEdicao,
									T1.VALOR as DtaSaida,
									" + (configSQLServer ? $"DATEDIFF(DAY, T1.VALOR, {CNPUtils.DataPSql(dadosPesquisa.DataFinal.Date, paramSQLServerORACLE)}) as Dias," : $"({CNPUtils.DataPSql(dadosPesquisa.DataFinal.Date, paramSQLServerORACLE)} - T1.VALOR) as Dias,") + $@"
									{CNPUtils.DataPSql(dadosPesquisa.DataFinal.Date, paramSQLServerORACLE)} as " + (configSQLServer ? "[DataBase] " : "DataBase ");
                }

                // T1 gives, for each branch and item, the latest finished normal exit invoice
                // (TIPO 'S', SUBTIPO 'N') dated in a month before the stock month. The left join
                // keeps stock rows that have no such exit.
                selectSQL += $@" FROM PEC_ESTOQUEINICIAL PEI
							LEFT OUTER JOIN ((SELECT MAX(FMC.DTA_ENTRADA_SAIDA) VALOR,
													FMC.EMPRESA,
													FMC.REVENDA,
													FMI.ITEM_ESTOQUE
													FROM FAT_MOVIMENTO_CAPA FMC,
														 FAT_MOVIMENTO_iTEM FMI,
														 FAT_TIPO_TRANSACAO FTT,
														 PEC_ESTOQUEINICIAL PEI1
													WHERE FMC.EMPRESA = FMI.EMPRESA 
													  AND FMC.REVENDA = FMI.REVENDA
													  AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
													  AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
													  AND FMC.CONTADOR = FMI.CONTADOR
													  AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
													  AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
													  AND FMC.STATUS = 'F' 
													  AND FTT.SUBTIPO_TRANSACAO = 'N'
													  AND FTT.TIPO = 'S'
													  AND ({funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, $"PEI1.EMPRESA;PEI1.REVENDA", ".", ",", "")})
													  AND FMI.ITEM_ESTOQUE = PEI1.ITEM_ESTOQUE 
													  AND FMI.EMPRESA = PEI1.EMPRESA
													  AND FMI.REVENDA = PEI1.REVENDA
													  AND ((PEI1.ANO >= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Year}
													  AND PEI1.MES >= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Month})
													  AND (PEI1.ANO <= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Year}
													  AND PEI1.MES <= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Month}))
													  " + (configSQLServer ? @"and ((YEAR(FMC.DTA_ENTRADA_SAIDA) < PEI1.ANO) 
													   or ((YEAR(FMC.DTA_ENTRADA_SAIDA)) = PEI1.ANO
													  and (FORMAT(FMC.DTA_ENTRADA_SAIDA, 'MM')) < PEI1.MES)) " : @" and ((TO_NUMBER(TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY')) < PEI1.ANO)
																															 or (TO_NUMBER(TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY')) = PEI1.ANO 
																												    and TO_NUMBER(TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM')) < PEI1.MES)) ") +
																											$@"
													  GROUP BY FMC.EMPRESA,
															   FMC.REVENDA,
															   FMI.ITEM_ESTOQUE ))
															T1 ON (T1.EMPRESA = PEI.EMPRESA
															   AND T1.REVENDA = PEI.REVENDA
															   AND T1.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE) ,
														PEC_ITEM_ESTOQUE PIE,
														PEC_ITEM_REVENDA PIR,
														PEC_DEMANDA_HISTORICA PDH
													WHERE ((PEI.ANO >= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Year}
													  AND   PEI.MES >= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Month})
													  AND (PEI.ANO <= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Year}
													  AND  PEI.MES <= {(dadosPesquisa.DataFinal.Date.SomaMes((mes == 0 ? (mes + 1) : -(mes) + 1))).Month}))
													  AND ((PDH.ANO >= {(dadosPesquisa.DataFinal.Date.SomaMes(-(mes))).Year}
													  AND   PDH.MES >= {(dadosPesquisa.DataFinal.Date.SomaMes(-(mes))).Month})
													  AND PDH.ANO <= {(dadosPesquisa.DataFinal.Date.SomaMes(-(mes))).Year}
													  AND PDH.MES <= {(dadosPesquisa.DataFinal.Date.SomaMes(-(mes))).Month})
													  AND ({funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, $"PEI.EMPRESA;PEI.REVENDA", ".", ",", "")})
													  AND PIE.EMPRESA = PEI.EMPRESA
													  AND PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
													  AND PIR.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
													  AND PIR.EMPRESA = PEI.EMPRESA
													  AND PIR.REVENDA = PEI.REVENDA
													  AND PDH.EMPRESA = PIR.EMPRESA
													  AND PDH.REVENDA = PIR.REVENDA
													  AND PDH.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
													  AND NOT EXISTS (SELECT BS.ITEM_ESTOQUE FROM PEC_ITEM_SUBSTITUIDO BS
																	   WHERE BS.EMPRESA = PEI.EMPRESA
																		 AND BS.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE
																		 AND BS.SITUACAO = 'S'
															   " + (configSQLServer? " AND YEAR(BS.DTA_ALTERACAO ) = PDH.ANO\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t    AND MONTH(BS.DTA_ALTERACAO) = PDH.MES) " : " AND TO_NUMBER(TO_CHAR(BS.DTA_ALTERACAO, 'YYYY')) = PDH.ANO \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t   AND TO_NUMBER(TO_CHAR(BS.DTA_ALTERACAO, 'MM')) = PDH.MES) ") +
																				$@"
													  AND PIE.TIPO_INDUSTRIALIZACAO is null ";

                if (sintetico)
                {
                    // Grouping also by PIR.DTA_SAIDA and PIR.ITEM_ESTOQUE makes each sum cover one
                    // item within the month, not the whole month.
                    selectSQL += $@" GROUP BY (CASE WHEN (PEI.MES < 10)
								{(configSQLServer ? $@"THEN CONCAT(PEI.ANO, '0', PEI.MES)
															ELSE CONCAT(PEI.ANO, PEI.MES) END), " : $@"THEN PEI.ANO || '0' || PEI.MES
																								   ELSE PEI.ANO || PEI.MES END),")}
								   
								   PIR.DTA_SAIDA,
								   PIR.ITEM_ESTOQUE
							ORDER BY AnoMes";
                }
                else
                {
                    selectSQL += $@" ORDER BY PIE.ITEM_ESTOQUE ";
                }

                // Synthetic rows from every month are added together in loop order. The detailed
                // branch returns on the first pass, so only mes 0 is ever queried in that mode.
                if (sintetico)
                {
                    listaBancoDados = base.DbContext.ObterLista<RelatorioEstoquePecas>(selectSQL);
                    listaRetorno.AddRange(listaBancoDados);
                }
                else
                {
                    var retorno = base.DbContext.ObterLista<RelatorioEstoquePecas>(selectSQL);
                    return retorno;
                }
            }

            return listaRetorno;
        }

        public List<RelatorioTopDez> ConsultaRelatorioTopClientesVendedor(FiltroRelatorioGraficosModel dadosPesquisa, long codigoVendedor)
        {
            bool configSQLServer = base.DbContext.IsSqlServer();
            string paramSQLServerORACLE = configSQLServer ? "SQLSERVER" : "ORACLE";

            // LucroBruto is ValorTotal minus the summed VAL_CUSTO_MEDIO, with ValorTotal computed
            // as item totals minus discounts.
            string selectSQL = $@" SELECT (SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0)) ) ValorTotal,
								((SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(COALESCE(FMI.VAL_DESCONTO, 0))) - SUM(FMI.VAL_CUSTO_MEDIO)) LucroBruto, 
								FC.CLIENTE as Cliente,
								FC.NOME as Nome
							FROM FAT_MOVIMENTO_ITEM FMI
								 inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMI.EMPRESA
																   AND FMC.REVENDA = FMI.REVENDA
																   AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
																   AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
																   AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
																   AND FMC.CONTADOR = FMI.CONTADOR)
								 inner join PEC_ITEM_ESTOQUE PIE on (FMI.EMPRESA = PIE.EMPRESA
																AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
								 inner join FAT_TIPO_TRANSACAO TT on (FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO)
								 inner join FAT_CLIENTE FC on (FC.CLIENTE = FMC.CLIENTE)
							LEFT JOIN FAT_MOVIMENTO_CAPA FMCO 
								ON FMCO.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL
							   AND FMCO.EMPRESA = FMC.EMPRESA
							   AND FMCO.REVENDA = FMC.REVENDA
							LEFT JOIN CAC_CONTATO CAC
							  ON (CAC.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)
							 AND CAC.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)
							 AND CAC.CONTATO = COALESCE(FMCO.CONTATO, FMC.CONTATO))
							LEFT JOIN GER_DEPARTAMENTO GD
							  ON (GD.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)
							 AND GD.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)
							 AND GD.DEPARTAMENTO = COALESCE(FMCO.DEPARTAMENTO, FMC.DEPARTAMENTO))
						    LEFT JOIN FAT_VENDEDOR FV
						      ON (FV.EMPRESA = COALESCE(FMCO.EMPRESA, FMC.EMPRESA)
							 AND FV.REVENDA = COALESCE(FMCO.REVENDA, FMC.REVENDA)
							 AND FV.USUARIO = COALESCE(FMCO.USUARIO, FMC.USUARIO))
						   WHERE FMC.STATUS = 'F'
							 AND ({funcoesGerais.SQLChaveCompostaCNPUtilsV2(dadosPesquisa.DadosConsulta.Bandeiras, $"FMC.EMPRESA;FMC.REVENDA", ".", ",", "")})
							 AND PIE.TIPO_INDUSTRIALIZACAO IS NULL 
							 AND (TT.TIPO = 'S'
							 AND TT.SUBTIPO_TRANSACAO IN ('N', 'I'))
							 AND FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataPSql(dadosPesquisa.DataInicial, paramSQLServerORACLE)}
							 AND {CNPUtils.DataPSql(dadosPesquisa.DataFinal, paramSQLServerORACLE)}
							 AND FV.VENDEDOR = {codigoVendedor}
							 AND CAC.ORIGEM = 'P'
							 GROUP BY FC.CLIENTE,
									  FC.NOME
							 ORDER BY ValorTotal DESC,
										Cliente";

            var retorno = base.DbContext.ObterLista<RelatorioTopDez>(selectSQL);

            return retorno;
        }
    }
}
