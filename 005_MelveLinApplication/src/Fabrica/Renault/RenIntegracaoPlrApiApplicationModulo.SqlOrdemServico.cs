/*
 * Assembles one SELECT that reports service orders line by line, together with the parameter
 * object to run it with. The company/dealer helper is called first, and its Command starts the
 * WHERE clause. Its Parameter object is the one bag for the whole query and the value returned.
 * Oracle or SQL Server fragments are then picked into three strings that the shared text embeds,
 * and the SELECT, FROM and WHERE parts are appended in that order. The optional part-group filter
 * goes last, writing its values into the same bag. Nothing here runs the query; the caller gets
 * the text and the bag as a tuple.
 */
using Dapper;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Builds the SQL text and its parameter object for the service-order upload query,
        /// choosing Oracle or SQL Server syntax from DbContext. The result has one row per service
        /// line × part line × invoice of each order, so a consumer that needs order-level figures
        /// must use the order-level columns (ValorTotalBruto, ValorDesconto, ValorTotalLiquido),
        /// not sum the line columns across rows.
        /// </summary>
        private (string, ExpandoObject) MontaSqlCargaOrdemServico(PlrApiCargaOrdemServicoRequest pFiltro)
        {
            // Restricts the orders to the selected company/dealer pairs on OOS.EMPRESA and
            // OOS.REVENDA. Its Parameter object is the one parameter bag for the whole query: the
            // part-group parameters below are added to it, and it is what gets returned.
            var sqlInEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevendaSelecionados, "OOS.EMPRESA", "OOS.REVENDA");
            // Left unassigned here because each branch of the dialect test assigns all three. C#
            // definite assignment needs that before they are read inside the interpolated query
            // strings. A new dialect branch would have to set all three as well, or the code would
            // not compile. sqlTempoTrabalhado goes into the column list as the TipoOrdemServico
            // expression. The other two are appended at the very end of the FROM clause, after the
            // FMC, OS and PIE joins they refer to.
            string sqlTempoTrabalhado, sqlMovimentoServico, sqlMovimentoItem;
            // The two branches must produce the same column names and the same aliases
            // (TipoOrdemServico, FMS, FMI), because the shared SELECT and joins below refer to
            // them. Oracle uses ROWNUM = 1 and LEFT OUTER JOIN LATERAL ... ON 1=1. SQL Server uses
            // TOP 1 and OUTER APPLY, which takes no ON clause.
            if (DbContext.IsOracle())
            {
                // Correlated subquery that picks the type of one service line in the order's
                // contact. With no ORDER BY, the row chosen is whichever the database returns
                // first, so an order mixing types can report either. Service type 'G' maps to 'MG'
                // and anything else to 'MC'. If the contact has no service lines the subquery
                // returns no row and the column is NULL.
                sqlTempoTrabalhado = @"( 
                                      	SELECT 
                                      		CASE WHEN OTS.TIPO_SERVICO_OS = 'G' THEN 'MG'  ELSE 'MC' END TIPO_SERVICO
	                                   FROM OFI_SERVICO_OS OSO 
	                                   INNER JOIN OFI_TIPO_SERVICO OTS 
	                                   	ON OTS.EMPRESA = OSO.EMPRESA
	                                   	AND OTS.REVENDA = OSO.REVENDA 
	                                   	AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
		                              WHERE OSO.EMPRESA = OOS.EMPRESA 
		                                AND OSO.REVENDA = OOS.REVENDA 
		                                AND OSO.CONTATO = OOS.CONTATO 
		                                AND ROWNUM = 1
	                               ) AS TipoOrdemServico";
                // Lateral subquery that takes at most one invoice service row matching the invoice
                // (FMC) and the service (OS). It refers to the FMC and OS aliases, so it must be
                // appended after those joins in the FROM clause. The three taxes are each treated
                // as 0 when NULL. For example, ISSQN 5, PIS 1.65 and COFINS 7.60 give
                // ServicosValorImpostos 14.25.
                sqlMovimentoServico = $" LEFT OUTER JOIN  LATERAL (" +
						    $"\t\t\t\t\t\t    SELECT " +
						    $"\t\t\t\t\t\t    \tEMPRESA, " +
                            $"                                REVENDA, " +
                            $"                                NUMERO_NOTA_FISCAL ServicosNumeroNota, " +
                            $"                                SERIE_NOTA_FISCAL ServicosSerieNota, " +
                            $"                                TIPO_TRANSACAO, " +
                            $"                                CONTADOR, " +
                            $"                                ORDEM ServicosOrdem," +
                            $"                                SERVICO," +
						    $"\t\t\t\t\t\t    \tCOALESCE(FMSI.VAL_ISSQN, 0) + " +
                            $"                                COALESCE(FMSI.VAL_PIS, 0) +" +
                            $"                                COALESCE(FMSI.VAL_COFINS, 0) ServicosValorImpostos" +
						    $"\t\t\t\t\t\t    FROM FAT_MOVIMENTO_SERVICO FMSI" +
						    $"\t\t\t\t\t\t    WHERE FMSI.EMPRESA = FMC.EMPRESA" +
                            $"                                  AND FMSI.REVENDA = FMC.REVENDA" +
                            $"                                  AND FMSI.NUMERO_NOTA_FISCAL = FMC.NotasFiscaisNumero" +
                            $"                                  AND FMSI.SERIE_NOTA_FISCAL = FMC.NotasFiscaisSerie" +
                            $"                                  AND FMSI.TIPO_TRANSACAO = FMC.NotasFiscaisTipoTransacao" +
                            $"                                  AND FMSI.CONTADOR = FMC.NotasFiscaisContador" +
                            $"                                  AND FMSI.SERVICO = OS.SERVICO" +
                            $"                                  AND ROWNUM = 1                            " +
                            $"\t\t\t\t\t\t) FMS ON 1=1 ";
                // Same pattern for parts. It refers to PIE, so it must come after the
                // PEC_ITEM_ESTOQUE join. Its tax total adds ICMS, PIS, COFINS and withheld ICMS,
                // each treated as 0 when NULL. For example, 18 + 1.65 + 7.60 + 3 = 30.25.
                sqlMovimentoItem = $" LEFT OUTER JOIN  LATERAL (" +
						    $"\t\t\t\t\t\t    " +
						    $"\t\t\t\t\t\t    \tSELECT EMPRESA, " +
                            $"                                       REVENDA, " +
                            $"                                       NUMERO_NOTA_FISCAL ProdutosNumeroNota, " +
                            $"                                       SERIE_NOTA_FISCAL ProdutosSerieNota, " +
                            $"                                       TIPO_TRANSACAO, " +
                            $"                                       CONTADOR, " +
                            $"                                       ORDEM ProdutosOrdem," +
                            $"                                       ITEM_ESTOQUE," +
                            $"                                       (COALESCE(VAL_ICMS, 0) +" +
                            $"                                        COALESCE(VAL_PIS, 0) +" +
                            $"                                        COALESCE(VAL_COFINS, 0) +" +
                            $"                                        COALESCE(VAL_ICMS_RETIDO, 0)) ProdutosValorImpostos," +
                            $"                                        VAL_CUSTO_MEDIO,"+
							$"\t\t\t\t\t\t\t\t\t\tQUANTIDADE"+
						    $"\t\t\t\t\t\t    FROM FAT_MOVIMENTO_ITEM FMSI" +
						    $"\t\t\t\t\t\t    WHERE FMSI.EMPRESA = FMC.EMPRESA" +
                            $"                                  AND FMSI.REVENDA = FMC.REVENDA" +
                            $"                                  AND FMSI.NUMERO_NOTA_FISCAL = FMC.NotasFiscaisNumero" +
                            $"                                  AND FMSI.SERIE_NOTA_FISCAL = FMC.NotasFiscaisSerie" +
                            $"                                  AND FMSI.TIPO_TRANSACAO = FMC.NotasFiscaisTipoTransacao" +
                            $"                                  AND FMSI.CONTADOR = FMC.NotasFiscaisContador" +
                            $"                                  AND FMSI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE" +
                            $"                                  AND ROWNUM = 1                            " +
                            $"\t\t\t\t\t\t) FMI ON 1=1 ";
            }
            else
            {
                // SQL Server form of the subquery above. TOP 1 plays the role of ROWNUM = 1, with
                // the same arbitrary choice of row.
                sqlTempoTrabalhado = @"( 
                                      	SELECT TOP 1
                                      		CASE WHEN OTS.TIPO_SERVICO_OS = 'G' THEN 'MG'  ELSE 'MC' END TIPO_SERVICO
	                                   FROM OFI_SERVICO_OS OSO 
	                                   INNER JOIN OFI_TIPO_SERVICO OTS 
	                                   	ON OTS.EMPRESA = OSO.EMPRESA
	                                   	AND OTS.REVENDA = OSO.REVENDA 
	                                   	AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
		                              WHERE OSO.EMPRESA = OOS.EMPRESA 
		                                AND OSO.REVENDA = OOS.REVENDA 
		                                AND OSO.CONTATO = OOS.CONTATO 		                                
	                               ) AS TipoOrdemServico";
                // OUTER APPLY keeps the outer row when no invoice service row matches, like the
                // Oracle LEFT LATERAL ... ON 1=1, so the FMS columns come out NULL.
                sqlMovimentoServico = $" OUTER APPLY (" +
						    $"\t\t\t\t\t\t    SELECT TOP 1" +
						    $"\t\t\t\t\t\t    \tEMPRESA, " +
                            $"                                REVENDA, " +
                            $"                                NUMERO_NOTA_FISCAL ServicosNumeroNota, " +
                            $"                                SERIE_NOTA_FISCAL ServicosSerieNota, " +
                            $"                                TIPO_TRANSACAO, " +
                            $"                                CONTADOR, " +
                            $"                                ORDEM ServicosOrdem," +
                            $"                                SERVICO," +
						    $"\t\t\t\t\t\t    \tCOALESCE(FMSI.VAL_ISSQN, 0) + " +
                            $"                                COALESCE(FMSI.VAL_PIS, 0) +" +
                            $"                                COALESCE(FMSI.VAL_COFINS, 0) ServicosValorImpostos" +
						    $"\t\t\t\t\t\t    FROM FAT_MOVIMENTO_SERVICO FMSI" +
						    $"\t\t\t\t\t\t    WHERE FMSI.EMPRESA = FMC.EMPRESA" +
                            $"                                  AND FMSI.REVENDA = FMC.REVENDA" +
                            $"                                  AND FMSI.NUMERO_NOTA_FISCAL = FMC.NotasFiscaisNumero" +
                            $"                                  AND FMSI.SERIE_NOTA_FISCAL = FMC.NotasFiscaisSerie" +
                            $"                                  AND FMSI.TIPO_TRANSACAO = FMC.NotasFiscaisTipoTransacao" +
                            $"                                  AND FMSI.CONTADOR = FMC.NotasFiscaisContador" +
                            $"                                  AND FMSI.SERVICO = OS.SERVICO                                                          " +
                            $"\t\t\t\t\t\t) FMS ";
                // OUTER APPLY equivalent of the Oracle part lateral join. FMI columns come out
                // NULL when nothing matches.
                sqlMovimentoItem = $" OUTER APPLY (" +
						    $"\t\t\t\t\t\t    " +
						    $"\t\t\t\t\t\t    \tSELECT TOP 1 EMPRESA, " +
                            $"                                       REVENDA, " +
                            $"                                       NUMERO_NOTA_FISCAL ProdutosNumeroNota, " +
                            $"                                       SERIE_NOTA_FISCAL ProdutosSerieNota, " +
                            $"                                       TIPO_TRANSACAO, " +
                            $"                                       CONTADOR, " +
                            $"                                       ORDEM ProdutosOrdem," +
                            $"                                       ITEM_ESTOQUE," +
                            $"                                       (COALESCE(VAL_ICMS, 0) +" +
                            $"                                        COALESCE(VAL_PIS, 0) +" +
                            $"                                        COALESCE(VAL_COFINS, 0) +" +
                            $"                                        COALESCE(VAL_ICMS_RETIDO, 0)) ProdutosValorImpostos," +
                            $"                                        VAL_CUSTO_MEDIO,"+
							$"\t\t\t\t\t\t\t\t\t\tQUANTIDADE"+
						    $"\t\t\t\t\t\t    FROM FAT_MOVIMENTO_ITEM FMSI" +
						    $"\t\t\t\t\t\t    WHERE FMSI.EMPRESA = FMC.EMPRESA" +
                            $"                                  AND FMSI.REVENDA = FMC.REVENDA" +
                            $"                                  AND FMSI.NUMERO_NOTA_FISCAL = FMC.NotasFiscaisNumero" +
                            $"                                  AND FMSI.SERIE_NOTA_FISCAL = FMC.NotasFiscaisSerie" +
                            $"                                  AND FMSI.TIPO_TRANSACAO = FMC.NotasFiscaisTipoTransacao" +
                            $"                                  AND FMSI.CONTADOR = FMC.NotasFiscaisContador" +
                            $"                                  AND FMSI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE                                                       " +
                            $"\t\t\t\t\t\t) FMI ";
            }

            // Line values treat NULL quantity, price and discount as 0. Example for a service: 100
            // × 2 = 200 gross, and 200 − 20 discount = 180 net. The order-level totals are
            // computed by their own subqueries over OFI_PECA_OS and OFI_SERVICO_OS, so they stay
            // correct even though the joins repeat each order across many rows. ValorImpostos is
            // the exception: it comes only from the FMS and FMI rows joined to the current row, so
            // it varies per row.
            var query =
                $@"SELECT RP.EMPRESA AS Empresa,                                             
                                   RP.REVENDA AS Revenda,
                                   RP.ConcessionariaId,
                                   RP.FilialId,
                                   {sqlTempoTrabalhado},
                                   OOS.NRO_OS AS NumeroOrdemServico,
                                   FV.FuncionarioAberturaCpfCnpj,
                                   FV.FuncionarioAberturaNome,
                                   1 AS FuncionarioAberturaTipoPessoa,
                                   CARGO_ABERTURA.FuncionarioAberturaCargo,
                                   GU_CANCELA.FuncionarioCancelamentoCpfCnpj,
                                   GU_CANCELA.FuncionarioCancelamentoNome, 
                                   1 AS FuncionarioCancelamentoTipoPessoa,
                                   CARGO_CANCELA.FuncionarioCancelamentoCargo,
                                   OOS.DTA_EMISSAO AS DataAbertura,
                                   OOS.DTA_ENCERRAMENTO AS DataFechamento,
                                   OOS.DTA_CANCELAMENTO_OS AS DataCancelamento,
                                   FMC.NotasFiscaisNumero,
                                   FMC.NotasFiscaisSerie,
                                   FMC.NotasFiscaisDataFaturamento,
                                   FMC.NotasFiscaisDataCancelamento,
                                   CASE WHEN FMC.STATUS = 'C' THEN FMC.STATUS
                                        WHEN FMC.STATUS = 'F' AND FTT.SUBTIPO_TRANSACAO = 'D' THEN FTT.SUBTIPO_TRANSACAO
                                        WHEN FMC.STATUS = 'F' THEN 'N'
                                        ELSE NULL 
                                   END AS NotasFiscaisStatus,
                                   CASE WHEN COALESCE(FMC.NotasFiscaisTotalServico, 0) > 0 THEN 'S'
                                        WHEN COALESCE(FMC.NotasFiscaisTotal, 0) > 0 THEN 'P'
                                        ELSE NULL
                                   END AS NotasFiscaisTipo,
                                   FMC.NotasFiscaisTotal,
                                   CASE WHEN FC.FISJUR = 'F' THEN CAST(FPF.CPF AS VARCHAR(14)) 
                                        ELSE FPJ.CGC 
                                   END AS ClienteCpfCnpj,
                                   FC.ClienteNome,
                                   CASE WHEN FC.FISJUR = 'F' THEN 1
                                        ELSE 0
                                   END AS ClienteTipoPessoa,
                                   OA.VeiculoChassi,
                                   RP.VeiculoCodigoExterno,
                                   VF.VeiculoMarca,
                                   OA.VeiculoModelo,
                                   OA.VeiculoAnoFabricacao,
                                   OA.VeiculoAnoModelo,
                                   (SELECT MAX(DES_MODELO)
						                                  FROM VEI_MODELO VM 
						                                 WHERE VM.EMPRESA = OA.EMPRESA
						                                 AND VM.modelo = OA.VeiculoModelo) VeiculoDescricao,
                                   OA.VeiculoPlaca,
                                   OSOS.NroLancamentoServico,
                                   OS.ServicosCodigo,
                                   OSOS.ServicosDescricao,
                                   COALESCE(OSOS.QUANTIDADE, 0) AS ServicosQuantidade,
                                   COALESCE(OSOS.VAL_SERVICO, 0) AS ServicosValorUnitario,
                                   (COALESCE(OSOS.VAL_SERVICO, 0) * COALESCE(OSOS.QUANTIDADE, 0)) AS ServicosValorTotalBruto,
                                   COALESCE(OSOS.ServicosValorDesconto, 0) AS ServicosValorDesconto,
                                   NULL AS ServicosValorCustoMedio,
                                   COALESCE(FMS.ServicosValorImpostos, 0) ServicosValorImpostos,
                                   ((COALESCE(OSOS.VAL_SERVICO, 0) * COALESCE(OSOS.QUANTIDADE, 0)) - COALESCE(OSOS.ServicosValorDesconto, 0)) AS ServicosValorTotalLiquido,
                                   FMS.ServicosNumeroNota,
                                   FMS.ServicosSerieNota,
                                   OM.FuncionarioExecutantesCpfCnpj,
                                   OM.FuncionarioExecutantesNome, 
                                   1 FuncionarioExecutantesTipoPessoa,
                                   CARGO_MECANICO.FuncionarioExecutantesCargo, 
                                   CASE WHEN COALESCE(OC.TempoTrabalhado, 0) > 0 THEN OC.TempoTrabalhado
                                        ELSE OSOS.QUANTIDADE 
                                   END AS FuncionarioExecutantesTempoTrabalhado, 
                                   OPOS.NroLancamentoPeca,
                                   PIE.ProdutosCodigo,
                                   PIE.ProdutosDescricao,
                                   COALESCE(OPOS.QUANTIDADE, 0) AS ProdutosQuantidade,
                                   COALESCE(OPOS.VAL_UNITARIO, 0) AS ProdutosValorUnitario,
                                   (COALESCE(OPOS.VAL_UNITARIO, 0) * COALESCE(OPOS.QUANTIDADE, 0)) AS ProdutosValorTotalBruto,
                                   COALESCE(OPOS.VAL_DESCONTO, 0) AS ProdutosValorDesconto,
                                   NULL ProdutosValorCustoMedio,
                                   COALESCE(FMI.ProdutosValorImpostos, 0) ProdutosValorImpostos,
                                   ((COALESCE(OPOS.VAL_UNITARIO, 0) * COALESCE(OPOS.QUANTIDADE, 0)) - COALESCE(OPOS.VAL_DESCONTO,0)) AS ProdutosValorTotalLiquido,
                                   FMI.ProdutosNumeroNota,
                                   FMI.ProdutosSerieNota,
                                   OOS.NRO_PRISMA AS CodigoControlePrisma,
                                   OOS.MOTIVO_CANCELAMENTO MotivoCancelamento,
                                   CASE WHEN OOS.SITUACAO_OS = 7 THEN 'C' 
                                        ELSE 'N'
                                   END AS StatusOrdemServico,
                                   COALESCE((SELECT SUM(VAL_UNITARIO * QUANTIDADE) 
		                           		       FROM OFI_PECA_OS 
		                           		      WHERE EMPRESA = OOS.EMPRESA 
		                           			    AND REVENDA = OOS.REVENDA 
		                           			    AND NRO_OS = OOS.NRO_OS), 0) + COALESCE((SELECT SUM(VAL_SERVICO * QUANTIDADE) 
						           			   		       FROM OFI_SERVICO_OS 
						           			   		      WHERE EMPRESA = OOS.EMPRESA 
						           			   			        AND REVENDA = OOS.REVENDA 
						           			   			        AND NRO_OS = OOS.NRO_OS), 0) AS ValorTotalBruto,
                                   COALESCE((SELECT SUM(COALESCE(VAL_DESCONTO, 0)) 
		                            		   FROM OFI_PECA_OS 
		                           		      WHERE EMPRESA = OOS.EMPRESA 
		                           			    AND REVENDA = OOS.REVENDA 
		                           			    AND NRO_OS = OOS.NRO_OS), 0) + COALESCE((SELECT SUM(COALESCE(VAL_DESCONTO, 0)) 
						           			   		       FROM OFI_SERVICO_OS 
						           			   		      WHERE EMPRESA = OOS.EMPRESA 
						           			   			        AND REVENDA = OOS.REVENDA 
						           			   			        AND NRO_OS = OOS.NRO_OS), 0) AS ValorDesconto,
                                   (COALESCE(FMS.ServicosValorImpostos, 0)) + (COALESCE(FMI.ProdutosValorImpostos, 0)) AS ValorImpostos,
                                   COALESCE((SELECT SUM(VAL_UNITARIO * QUANTIDADE - COALESCE(VAL_DESCONTO, 0)) 
		                             		   FROM OFI_PECA_OS 
		                           		      WHERE EMPRESA = OOS.EMPRESA 
		                           			    AND REVENDA = OOS.REVENDA 
		                           			    AND NRO_OS = OOS.NRO_OS), 0) + COALESCE((SELECT SUM(VAL_SERVICO * QUANTIDADE - COALESCE(VAL_DESCONTO, 0)) 
						           			   		       FROM OFI_SERVICO_OS 
						           			   		      WHERE EMPRESA = OOS.EMPRESA 
						           			   			        AND REVENDA = OOS.REVENDA 
						           			   			        AND NRO_OS = OOS.NRO_OS), 0) AS ValorTotalLiquido ";

            // The INNER joins drop an order entirely when it lacks any of these: a contact, an
            // attendance record, a client, a REN_PARAMETRO row for its company/dealer, a
            // VEI_MODELO row, or a VEI_FAMILIA row. The LEFT joins keep the order and leave those
            // columns NULL. Join order matters because later joins and the lateral subqueries
            // refer to aliases defined earlier.
            query += $"        FROM OFI_ORDEM_SERVICO OOS \n\n" +
                        
                        $"                        INNER JOIN (SELECT EMPRESA, " +
                        $"                                           REVENDA, " +
                        $"                                           CONTATO, " +
                        $"                                           CLIENTE " +
                        $"                                      FROM CAC_CONTATO) CC ON (OOS.EMPRESA = CC.EMPRESA " +
                        $"                                       AND OOS.REVENDA = CC.REVENDA " +
                        $"                                       AND OOS.CONTATO = CC.CONTATO) " +
                        $"                        \n" +
                        $"                        INNER JOIN (SELECT EMPRESA, " +
                        $"                                           REVENDA, " +
                        $"                                           CONTATO, " +
                        $"                                           CHASSI VeiculoChassi, " +
                        $"                                           VENDEDOR, " +
                        $"                                           MODELO VeiculoModelo, " +
                        $"                                           ANO_FABRICACAO VeiculoAnoFabricacao, " +
                        $"                                           ANO_MODELO VeiculoAnoModelo,\n" +
                        $"                                           PLACA VeiculoPlaca\n" +
                        $"                                      FROM OFI_ATENDIMENTO) OA ON (OOS.EMPRESA = OA.EMPRESA " +
                        $"                                                                   AND OOS.REVENDA = OA.REVENDA " +
                        $"                                                                   AND OOS.CONTATO = OA.CONTATO)" +
                        $"                        INNER JOIN (SELECT CLIENTE, " +
                        $"                                           NOME ClienteNome, " +
                        $"                                           FISJUR\n" +
                        $"                                      FROM FAT_CLIENTE) FC ON (CC.CLIENTE = FC.CLIENTE) " +
                        $"  " +
                        $"                         LEFT JOIN (SELECT CLIENTE,\n" +
                        $"                                           CPF\n" +
                        $"                                      FROM FAT_PESSOA_FISICA) FPF ON (FC.CLIENTE = FPF.CLIENTE)\n" +
                        $"                                                  \n" +
                        $"                         LEFT JOIN (SELECT CLIENTE,\n" +
                        $"                                           CGC\n" +
                        $"                                      FROM FAT_PESSOA_JURIDICA) FPJ ON (FC.CLIENTE = FPJ.CLIENTE)               \n" +
                        $"                                                                                          \n" +
                        $"                        INNER JOIN (SELECT EMPRESA Empresa, " +
                        $"                                           REVENDA Revenda, " +
                        $"                                           UTILIZA_PLR_API UtilizaPlrApi,\n" +
                        $"                                           ID_CONCESSIONARIA_MUVSTOK ConcessionariaId, " +
                        $"                                           ID_FILIAL_MUVSTOK FilialId, " +
                        $"                                           CODIGO_EXTERNO_MUVSTOK VeiculoCodigoExterno\n" +
                        $"                                      FROM REN_PARAMETRO) RP ON (OOS.EMPRESA = RP.EMPRESA\n" +
                        $"                                                                 AND OOS.REVENDA = RP.REVENDA) " +
                        $"                        INNER JOIN (SELECT EMPRESA,\n" +
                        $"                                           MODELO,\n" +
                        $"                                           FAMILIA\n" +
                        $"                                      FROM VEI_MODELO) VM ON (VM.EMPRESA = OA.EMPRESA\n" +
                        $"                                                              AND VM.MODELO = OA.VeiculoModelo)\n" +
                        $"                        INNER JOIN (SELECT EMPRESA,\n" +
                        $"                                           FAMILIA,\n" +
                        $"                                           MARCA VeiculoMarca \n" +
                        $"                                      FROM VEI_FAMILIA) VF ON (VF.EMPRESA = VM.EMPRESA  \n" +
                        $"                                                               AND VF.FAMILIA = VM.FAMILIA)     \n" +
                        $"\n" +
                        $"                         LEFT JOIN (SELECT CPF FuncionarioAberturaCpfCnpj, " +
                        $"                                            NOME FuncionarioAberturaNome,\n" +
                        $"                                            USUARIO,\n" +
                        $"                                            VENDEDOR,\n" +
                        $"                                            EMPRESA,\n" +
                        $"                                            REVENDA\n" +
                        $"                                       FROM FAT_VENDEDOR) FV ON (FV.EMPRESA = OA.EMPRESA\n" +
                        $"                                                                 AND FV.REVENDA = OA.REVENDA\n" +
                        $"                                                                 AND FV.VENDEDOR = OA.VENDEDOR)\n" +
                        $"                         LEFT JOIN (SELECT USUARIO,\n" +
                        $"                                           CARGO\n" +
						$"\t\t\t\t\t\t\t\t      FROM GER_USUARIO) GU ON (GU.USUARIO = FV.USUARIO)\n" +
						$"\t\t\t\t\t\t\t\t\n" +
						$"\t\t\t\t\t     LEFT JOIN (SELECT EMPRESA, \n" +
						$"\t\t\t\t\t\t\t\t            CARGO, \n" +
						$"\t\t\t\t\t\t\t\t            DES_CARGO FuncionarioAberturaCargo\n" +
						$"\t\t\t\t\t\t\t           FROM CAC_CARGO) CARGO_ABERTURA ON (CARGO_ABERTURA.EMPRESA = FV.EMPRESA\n" +
                        $"                                	\t\t\t\t\t\t\t          AND CARGO_ABERTURA.CARGO = GU.CARGO)                                	\n" +
						$"                                                                        	\n" +
						$"                                                                        	\n" +
						$"                                                                        	\n" +
						$"                                                                        	\n" +
						$"                                                                        	" +
                        $"                                                                        	\t\t\t\t\t\t\t\t                \n" +
                        $"                         LEFT JOIN (SELECT CPF FuncionarioCancelamentoCpfCnpj, \n" +
                        $"                                           NOME FuncionarioCancelamentoNome,\n" +
                        $"                                           USUARIO,\n" +
                        $"                                           CARGO\n" +
						$"\t\t\t\t\t\t\t\t      FROM GER_USUARIO) GU_CANCELA ON (GU_CANCELA.USUARIO = OOS.USU_CANCELAMENTO_OS)\n" +
						$"\t\t\t\t\t     LEFT JOIN (SELECT EMPRESA, \n" +
						$"\t\t\t\t\t\t\t\t           CARGO, \n" +
						$"\t\t\t\t\t\t\t\t           DES_CARGO FuncionarioCancelamentoCargo\n" +
						$"\t\t\t\t\t\t\t          FROM CAC_CARGO) CARGO_CANCELA ON (CARGO_CANCELA.EMPRESA = OOS.EMPRESA\n" +
                        $"                                	\t\t\t\t\t\t\t\t        AND CARGO_CANCELA.CARGO = GU_CANCELA.CARGO) " +
                        $"                         LEFT JOIN (SELECT EMPRESA, " +
                        $"                                           REVENDA, " +
                        $"                                           NRO_OS, " +
                        $"                                           NRO_LANCAMENTO NroLancamentoServico,\n" +
                        $"                                           SERVICO,\n" +
                        $"                                           DESCRICAO ServicosDescricao,\n" +
                        $"                                           MECANICO,\n" +
                        $"                                           QUANTIDADE,\n" +
                        $"                                           VAL_SERVICO,\n" +
                        $"                                           VAL_DESCONTO ServicosValorDesconto                                                \n" +
                        $"                                      FROM OFI_SERVICO_OS) OSOS ON (OSOS.EMPRESA = OOS.EMPRESA  " +
                        $"                                                                    AND OSOS.REVENDA = OOS.REVENDA " +
                        $"                                                                    AND OSOS.NRO_OS = OOS.NRO_OS) " +
                        $"                         LEFT JOIN (SELECT EMPRESA,\n" +
                        $"                                            SERVICO,\n" +
                        $"                                            MAODEOBRA ServicosCodigo\n" +
                        $"                                       FROM OFI_SERVICO) OS ON (OS.EMPRESA = OSOS.EMPRESA\n" +
                        $"                                                                AND OS.SERVICO = OSOS.SERVICO)                                                                        \n" +
                        $"                         LEFT JOIN (SELECT EMPRESA, " +
                        $"                                           REVENDA, " +
                        $"                                           NRO_OS, " +
                        $"                                           NRO_LANCAMENTO NroLancamentoPeca,\n" +
                        $"                                           ITEM_ESTOQUE,\n" +
                        $"                                           QUANTIDADE,\n" +
                        $"                                           VAL_UNITARIO,\n" +
                        $"                                           VAL_DESCONTO\n" +
                        $"                                      FROM OFI_PECA_OS) OPOS ON (OPOS.EMPRESA = OOS.EMPRESA  " +
                        $"                                                                 AND OPOS.REVENDA = OOS.REVENDA " +
                        $"                                                                 AND OPOS.NRO_OS = OOS.NRO_OS) " +
                        $"                         LEFT JOIN (SELECT EMPRESA,\n" +
                        $"                                           ITEM_ESTOQUE,\n" +
                        $"                                           ITEM_ESTOQUE_PUB ProdutosCodigo,\n" +
                        $"                                           DES_ITEM_ESTOQUE ProdutosDescricao,\n" +
                        $"                                           MARCA,\n" +
                        $"                                           GRUPO\n" +
                        $"                                      FROM PEC_ITEM_ESTOQUE) PIE ON (PIE.EMPRESA = OPOS.EMPRESA\n" +
                        $"                                                                     AND PIE.ITEM_ESTOQUE = OPOS.ITEM_ESTOQUE)  \n" +
                        "                        LEFT JOIN PEC_ITEM_REVENDA PIR on (PIE.EMPRESA = PIR.EMPRESA            \n" +
                        "                               AND  PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)               \n" +
                        "                          LEFT JOIN (SELECT MARCA,\n" +
                        "                                            GRUPO\n" +
                        "                                        FROM PEC_GRUPO) PG ON (PG.MARCA = PIE.MARCA                    \n" +
						$"\t\t\t\t                                               AND PG.GRUPO = PIE.GRUPO)                                \n" +
                        $"                         LEFT JOIN (SELECT EMPRESA,\n" +
                        $"                                           REVENDA,\n" +
                        $"                                           MECANICO,\n" +
                        $"                                           NOME FuncionarioExecutantesNome,\n" +
                        $"                                           CPF FuncionarioExecutantesCpfCnpj,\n" +
                        $"                                           USUARIO\n" +
                        $"                                      FROM OFI_MECANICO) OM ON (OM.EMPRESA = OSOS.EMPRESA " +
						$"\t\t\t      \t\t\t\t\t\t\t\t\t\t\t    AND OM.REVENDA = OSOS.REVENDA\n" +
						$"\t\t\t      \t\t\t\t\t\t\t\t\t\t\t    AND OM.MECANICO = OSOS.MECANICO) \n" +
						$"\t\t\t             LEFT JOIN (SELECT USUARIO,\n" +
                        $"                                           CARGO\n" +
						$"\t\t\t\t\t\t\t\t      FROM GER_USUARIO) GU_MECANICO ON (GU_MECANICO.USUARIO = OM.USUARIO)\n" +
						$"\t\t\t\t\t\t\t\t             \n" +
						$"\t\t\t             LEFT JOIN (SELECT EMPRESA, \n" +
						$"  \t\t\t\t                  \t\t\tCARGO, \n" +
                        $"                                            DES_CARGO FuncionarioExecutantesCargo\n" +
                        $"                                       FROM CAC_CARGO) CARGO_MECANICO ON (CARGO_MECANICO.EMPRESA = OOS.EMPRESA\n" +
						$"  \t\t\t\t                                                          AND CARGO_MECANICO.CARGO = GU_MECANICO.CARGO) \t\n" +
						$"  \t\t\t\t                \n" +
						$"  \t\t\t\t         LEFT JOIN (SELECT SUM(HORA_REAL) TempoTrabalhado,\n" +
						$"  \t\t\t        \t\t\t\t       EMPRESA,\n" +
						$"  \t\t\t\t                           REVENDA,\n" +
						$"                    \t\t\t\t       MECANICO,\n" +
						$"  \t\t\t\t                           NRO_OS,\n" +
						$"  \t\t\t\t                           NRO_LANCAMENTO,\n" +
						$"  \t\t\t\t                           SERVICO\n" +
						$"  \t\t\t\t                      FROM OFI_CDT\n" +
						$"  \t\t\t\t                  GROUP BY EMPRESA,\n" +
						$"  \t\t\t\t                           REVENDA,\n" +
						$"                    \t\t\t\t       MECANICO,\n" +
						$"  \t\t\t\t                           NRO_OS,\n" +
						$"  \t\t\t\t                           NRO_LANCAMENTO,\n" +
						$"  \t\t\t\t                           SERVICO) OC ON (OC.EMPRESA = OSOS.EMPRESA\n" +
						$"  \t\t\t\t                                           AND OC.REVENDA = OSOS.REVENDA\n" +
						$"  \t\t\t\t                                           AND OC.MECANICO = OSOS.MECANICO \n" +
						$"  \t\t\t\t                                           AND OC.NRO_OS = OSOS.NRO_OS\n" +
						$"  \t\t\t\t                                           AND OC.SERVICO = OSOS.SERVICO\n" +
						$"  \t\t\t\t                                           AND OC.NRO_LANCAMENTO = OSOS.NroLancamentoServico)\n" +
						$"  \t\t\t\t                \n" +
                        $"                         LEFT JOIN (SELECT EMPRESA,\n" +
                        $"                                           REVENDA,\n" +
                        $"                                           NUMERO_NOTA_FISCAL NotasFiscaisNumero,\n" +
                        $"                                           SERIE_NOTA_FISCAL NotasFiscaisSerie,\n" +
                        $"                                           TIPO_TRANSACAO NotasFiscaisTipoTransacao,\n" +
                        $"                                           CONTADOR NotasFiscaisContador,\n" +
                        $"                                           OPERACAO Operacao,\n" +
                        $"                                           STATUS Status,\n" +
                        $"                                           DTA_ENTRADA_SAIDA NotasFiscaisDataFaturamento,\n" +
                        $"                                           DTA_CANCELAMENTO_NOTA NotasFiscaisDataCancelamento,\n" +
                        $"                                           TOT_NOTA_FISCAL NotasFiscaisTotal,                                                  \n" +
                        $"                                           NRO_OS,\n" +
                        $"                                           TOT_SERVICOS NotasFiscaisTotalServico                                                  \n" +
                        $"                                      FROM FAT_MOVIMENTO_CAPA) FMC ON (FMC.EMPRESA = OOS.EMPRESA " +
                        $"                                                                       AND FMC.REVENDA = OOS.REVENDA" +
                        $"                                                                       AND FMC.NRO_OS = OOS.NRO_OS)" +
                        $"                         LEFT JOIN (SELECT TIPO_TRANSACAO,\n" +
                        $"                                           TIPO,\n" +
                        $"                                           SUBTIPO_TRANSACAO\n" +
                        $"                                      FROM FAT_TIPO_TRANSACAO) FTT ON (FTT.TIPO_TRANSACAO = FMC.NotasFiscaisTipoTransacao) \n" +
                        $"\n" +
				        $"                        {sqlMovimentoServico}   " +
				        $"                        {sqlMovimentoItem}" +
				        $"\n";

            // Starts the WHERE clause with the company/dealer IN filter. Every later condition is
            // appended with AND, so this one must stay first.
            query += $" WHERE {sqlInEmpresaRevenda.Command}";
            // Only dealers whose parameter enables the API are included. A NULL setting counts as
            // 'N'.
            query += "   AND COALESCE(RP.UtilizaPlrApi, 'N' ) = 'S'";
            // The IS NULL alternatives keep orders that have no invoice, since FMC and FTT come
            // from LEFT joins. Without them, unbilled orders would be dropped.
            query += $"   AND (FMC.STATUS IS NULL OR FMC.STATUS IN ('C', 'F'))" +
                     $"   AND (FTT.SUBTIPO_TRANSACAO IS NULL OR FTT.SUBTIPO_TRANSACAO IN ('N', 'D'))" +
                     $"   AND (FTT.TIPO IS NULL OR FTT.TIPO = 'S')";

            // Keeps orders in situations 0, 1, 7 and 9, where at least one of the four service
            // kinds carries code 0, 1, 8 or 9. Situation 7 is the one reported as cancelled above.
            query += $" AND OOS.SITUACAO_OS IN (0, 1, 7, 9)" +
                $"       AND (OOS.SERVICO_EXTERNO IN (0, 1, 8, 9) " +
                $"            OR OOS.SERVICO_INTERNO IN (0, 1, 8, 9) " +
                $"            OR OOS.SERVICO_GARANTIA IN (0, 1, 8, 9) " +
                $"            OR OOS.SERVICO_REVISAO IN (0, 1, 8, 9)) ";

            // Filters on the order's last-change date, not its opening date. The start value is
            // passed as a date and the end as a date-time at the last hour of the final day. For
            // example, a start of the 1st and a finish of the 31st covers the whole of the 31st.
            query += $" AND OOS.DTA_ULTIMA_ALTERACAO BETWEEN {CNPUtils.DataPSql(pFiltro.DataAberturaInicio, DbContext.IsOracle())}" +
                     $"                                               AND {CNPUtils.DataHoraPSql(pFiltro.DataAberturaFinal.UltimaHora(), DbContext.IsOracle())}";

            // The part-group filter is applied only when groups are given. Because it tests PG in
            // WHERE, it also removes rows with no matching part group, including rows from orders
            // with no parts.
            if (!string.IsNullOrEmpty(pFiltro.GrupoPecasSelecionados))
            {
                // ExpandoObject implements IDictionary<string, object>, so adding keys here adds
                // parameters to the same object that is returned. The names GrupoPeca0,
                // GrupoPeca1, … must not clash with names already in that object.
                var parametrosGrupo = (IDictionary<string, object>)sqlInEmpresaRevenda.Parameter;
                // Oracle binds with ':' and SQL Server with '@'.
                var prefixoParametro = DbContext.IsOracle() ? ":" : "@";
                // Accepts both "A,B" and "'A', 'B'" by trimming spaces and then single quotes.
                // Each value then goes in as a bound parameter rather than being pasted into the
                // SQL.
                var grupos = pFiltro.GrupoPecasSelecionados
                    .Split(',')
                    .Select(g => g.Trim().Trim('\''))
                    .ToArray();
                // Holds the placeholder text for the IN list, with the dialect prefix. The
                // dictionary keys are stored without it. Keeping the two apart lets the same bare
                // key, such as GrupoPeca0, appear as :GrupoPeca0 in Oracle text and as @GrupoPeca0
                // in SQL Server text. Every piece produced by Split gets an entry, including blank
                // pieces from doubled or trailing commas. So "10,,20" yields three placeholders,
                // not two.
                var nomesGrupo = new List<string>();
                // One parameter per group, numbered by position. For example, "'10','20'" gives
                // GrupoPeca0 = 10 and GrupoPeca1 = 20, and the clause PG.GRUPO in
                // (@GrupoPeca0,@GrupoPeca1).
                for (var i = 0; i < grupos.Length; i++)
                {
                    // The name comes only from the position, so it restarts at GrupoPeca0 on every
                    // call and stays unique within one call's list. Repeated groups are not
                    // merged: "'10','10'" gives GrupoPeca0 and GrupoPeca1, both holding 10. The IN
                    // test then behaves the same as with one copy, but the bag carries an extra
                    // parameter.
                    var nomeParametro = "GrupoPeca" + i;
                    // The indexer sets the key whether or not it already exists, so a clashing
                    // name would silently replace an earlier value instead of throwing, as
                    // IDictionary.Add would. The value stored is the trimmed string itself, for
                    // example "10" from "'10'", never a number. Because the bag is the object the
                    // method returns, these entries travel with the company/dealer parameters
                    // without any extra copy step.
                    parametrosGrupo[nomeParametro] = grupos[i];
                    // Pairs the bare key with the prefix chosen above. For example, index 1
                    // becomes ":GrupoPeca1" on Oracle and "@GrupoPeca1" on SQL Server. The list
                    // order follows the split order, so placeholder i always names the value
                    // stored for grupos[i] in the step above.
                    nomesGrupo.Add(prefixoParametro + nomeParametro);
                }
                // Appended after the date range, so it joins the WHERE clause with AND like the
                // earlier conditions. The guard above only lets non-empty input through, and Split
                // on a non-empty string always returns at least one piece. So the list always has
                // at least one placeholder and the clause never becomes "in ()". Input of a single
                // space, for instance, gives "PG.GRUPO in (@GrupoPeca0)" with an empty trimmed
                // value.
                query += " AND PG.GRUPO in (" + string.Join(",", nomesGrupo) + ")";
            }

            // The caller needs both parts: the SQL text and the parameter bag holding the
            // company/dealer and group values.
            return (query, sqlInEmpresaRevenda.Parameter);
        }
    }
}
