/*
 * Builds and runs SQL reports of parts held by or for third parties, restricted to one Empresa and
 * Revenda. ObterListaPecasTerceiros joins up to five SELECT branches with UNION: service-order
 * parts sent on remittance notes, older remittances still out, exit notes of the transaction types
 * returned by MovimentaItemModulo, optional transfer notes, and warehouse balances.
 * ObterListaPecasPertenceTerceiros unions invoice items and free-description items of transaction
 * subtypes P, R and N, signing each quantity by entry or exit. TipoMostrarNotas supplies the
 * display options whose 'P' code that second method tests. In both report methods the filter
 * fields decide which clauses and named parameters appear, and the same filter object is then
 * handed to DbContext.ObterLista as the parameter source.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Model;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecasTerceirosModulo : BaseModulo
    {
        /// <summary>
        /// Every UNION branch projects the same column list in the same order, because UNION
        /// matches columns by position and the rows are mapped into PecasTerceirosModel by alias.
        /// Any column added to one branch has to be added to all of them.
        /// </summary>
        public List<PecasTerceirosModel> ObterListaPecasTerceiros(FiltroPecasTerceirosModel filtro)
        {

            // Base branch: service-order parts reach the customer through order, attendance and
            // contact. The remittance note (FMC) is left-joined through CONTATO_NF_REMESSA and
            // only counts when integrated into the fiscal book, so a part with no such note still
            // returns a row with null note columns. This text stays in `sql` and is reused as the
            // head of the second branch further down.
            string sql = @"SELECT 
							POS.ITEM_ESTOQUE as ItemEstoque, 
							CAST(POS.NRO_OS AS VARCHAR(7)) as NumeroOs, 
							FMC.TIPO_TRANSACAO as TipoTransacao, 
							SUM(POS.QUANTIDADE) as Quantidade, 
							SUM(PIR.BASE_ICMS_RETIDO) as BaseIcmsRetido, 
							SUM(COALESCE(PIR.VAL_ICMS_RETIDO, 0)) as ValorIcmsRetido, 
							FCL.NOME as NomeCliente, 
							FMC.DTA_ENTRADA_SAIDA as DataRemessa, 
							FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
							FCL.CLIENTE as CodigoCliente, 
							PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
							PIE.DES_ITEM_ESTOQUE as DescricaoItemEstoque, 
							PIE.UNIDADE_MEDIDA as UnidadeMedida, 
							PIE.POSICAO_FISCAL as PosicaoFiscal,  
							PIE.COD_EAN_GTIN as CodigoEanGtin, 
							SUM( POS.VAL_UNITARIO * POS.QUANTIDADE ) as ValorTotalNotaItem, 
							FMC.CLIENTE as ClienteNotaFiscal, 
							PIE.GRUPO as GrupoItem, 
							PIE.MARCA as MarcaItem, 
							PCF.CEST as CestClassificacaoFiscal, 
							PIE.CEST  AS CestItem 
						FROM OFI_PECA_OS POS 
						INNER JOIN PEC_ITEM_ESTOQUE PIE ON 
							( PIE.EMPRESA = POS.EMPRESA AND PIE.ITEM_ESTOQUE = POS.ITEM_ESTOQUE )
						LEFT JOIN PEC_ITEM_REVENDA PIR ON 
							( PIR.EMPRESA = POS.EMPRESA AND PIR.REVENDA = POS.REVENDA AND PIR.ITEM_ESTOQUE = POS.ITEM_ESTOQUE )
						LEFT JOIN PEC_CLASS_FISCAL PCF ON 
							( PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL AND PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM )
						INNER JOIN OFI_ORDEM_SERVICO OOS ON 
							( OOS.EMPRESA = POS.EMPRESA AND OOS.REVENDA = POS.REVENDA 
								AND OOS.NRO_OS = POS.NRO_OS AND OOS.CONTATO = POS.CONTATO )
						INNER JOIN OFI_ATENDIMENTO OAT ON 
							( OAT.EMPRESA = OOS.EMPRESA AND OAT.REVENDA = OOS.REVENDA AND OAT.CONTATO = OOS.CONTATO )
						INNER JOIN CAC_CONTATO CON ON 
							( CON.CONTATO = OAT.CONTATO AND CON.EMPRESA = OAT.EMPRESA AND CON.REVENDA = OAT.REVENDA ) 
						INNER JOIN FAT_CLIENTE FCL ON 
							( FCL.CLIENTE = CON.CLIENTE ) 
						LEFT OUTER JOIN FAT_MOVIMENTO_CAPA FMC ON 
							( FMC.EMPRESA = POS.EMPRESA AND FMC.REVENDA = POS.REVENDA AND  
								FMC.CONTATO = POS.CONTATO_NF_REMESSA AND FMC.INTEGRACAO_LIVRO_FISCAL = 'S' ) 
						WHERE 
							POS.EMPRESA = :Empresa 
							AND POS.REVENDA = :Revenda ";

            // The item filter goes into `sql` before it is copied, so both service-order branches
            // carry it.
            if (filtro.ItemEstoque.HasValue)
            {
                sql += " AND POS.ITEM_ESTOQUE = :ItemEstoque ";
            }

            // From here `sql` is left unchanged and holds no date condition, so the
            // earlier-remittance branch can add a condition of its own.
            string sqlObterPecasTransferidasParaTerceiros = sql;
            // Both dates must be set; with only one of them the query falls back to the SITUACAO
            // check, though a lone DataFinal is still used by the later branches.
            if (filtro.DataInicial.HasValue && filtro.DataFinal.HasValue)
            {
                // This writes into the caller's filter object. Because that same object supplies
                // the parameters, the query sees the normalized values. For example, a final date
                // at 14:30 becomes 23:59:59 of that day, so notes from the whole last day fall
                // inside BETWEEN.
                filtro.DataInicial = filtro.DataInicial.Value.Date;
                filtro.DataFinal = filtro.DataFinal.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

                // Keeps remittances dated in the period whose part either has no return note or
                // whose return note is finalized ('F') with a date after the period end, meaning
                // the part was still out when the period closed.
                sqlObterPecasTransferidasParaTerceiros += " AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DataInicial AND :DataFinal " + @"
								AND (POS.CONTATO_NF_RETORNO IS NULL OR EXISTS 
								(SELECT FMC3.CONTATO FROM FAT_MOVIMENTO_CAPA FMC3 WHERE FMC3.EMPRESA = POS.EMPRESA AND FMC3.REVENDA = POS.REVENDA 
									AND FMC3.CONTATO = POS.CONTATO_NF_RETORNO AND FMC3.DTA_ENTRADA_SAIDA > :DataFinal AND FMC3.STATUS = 'F')) ";
            }
            else
            {
                // Without a full date range, only service-order parts whose SITUACAO is 'T' are
                // listed.
                sqlObterPecasTransferidasParaTerceiros += " AND POS.SITUACAO = 'T' ";
            }
            // Shared GROUP BY for both service-order branches. It also lists POS.QUANTIDADE and
            // the PIR ICMS columns, so SUM only merges rows that agree on those values.
            var selecionaOrdemPecaErro = @" GROUP BY POS.ITEM_ESTOQUE, POS.NRO_OS, FMC.TIPO_TRANSACAO, POS.QUANTIDADE, PIR.BASE_ICMS_RETIDO, 
							PIR.VAL_ICMS_RETIDO, FCL.NOME, FMC.DTA_ENTRADA_SAIDA, FMC.NUMERO_NOTA_FISCAL, FCL.CLIENTE, 
							PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE, PIE.UNIDADE_MEDIDA, PIE.POSICAO_FISCAL, PIE.COD_EAN_GTIN,
							FMC.CLIENTE, PIE.GRUPO, PIE.MARCA, PCF.CEST, PIE.CEST ";
            // The grouping has to follow the WHERE text of the first branch before the next UNION
            // is appended.
            sqlObterPecasTransferidasParaTerceiros += selecionaOrdemPecaErro;

            // Second branch, only with a full range: remittances dated before the start whose
            // parts are still out by the same return rule at the period end. UNION drops rows
            // identical to ones from the first branch.
            if (filtro.DataInicial.HasValue && filtro.DataFinal.HasValue)
            {
                sqlObterPecasTransferidasParaTerceiros += " UNION " + sql + " AND FMC.DTA_ENTRADA_SAIDA < :DataInicial " + @"
								AND (POS.CONTATO_NF_RETORNO IS NULL OR EXISTS 
								(SELECT FMC3.CONTATO FROM FAT_MOVIMENTO_CAPA FMC3 WHERE FMC3.EMPRESA = POS.EMPRESA AND FMC3.REVENDA = POS.REVENDA 
									AND FMC3.CONTATO = POS.CONTATO_NF_RETORNO AND FMC3.DTA_ENTRADA_SAIDA > :DataFinal AND FMC3.STATUS = 'F')) " + selecionaOrdemPecaErro;
            }


            // SqlTransacoesNaoConsidera receives the prefix text, and whatever string it returns
            // is appended unchanged to the WHERE of the invoice branch below.
            var movimentaItemTransacoes = new MovimentaItemModulo();
            var transacoesNaoConsideradas = movimentaItemTransacoes.SqlTransacoesNaoConsidera(filtro.Empresa, filtro.Revenda, " AND FMC.TIPO_TRANSACAO IN ");


            // A null or empty result leaves out the whole invoice branch.
            if (!string.IsNullOrEmpty(transacoesNaoConsideradas))
            {
                // Invoice branch: finalized, fiscally integrated notes with an empty NumeroOs.
                // ValorTotalNotaItem is taken per item rather than summed, which is why
                // FMI.VAL_TOTAL_NOTA_ITEM appears in this branch's GROUP BY.
                sqlObterPecasTransferidasParaTerceiros += @" UNION SELECT 
							FMI.ITEM_ESTOQUE as ItemEstoque, 
							CAST('' AS VARCHAR(7)) as NumeroOs, 
							FMC.TIPO_TRANSACAO as TipoTransacao, 
							SUM(FMI.QUANTIDADE) as Quantidade, 
							SUM(PIR.BASE_ICMS_RETIDO) as BaseIcmsRetido, 
							SUM(COALESCE(PIR.VAL_ICMS_RETIDO, 0)) as ValorIcmsRetido, 
							FCL.NOME as NomeCliente, 
							FMC.DTA_ENTRADA_SAIDA as DataRemessa, 
							FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
							FCL.CLIENTE as CodigoCliente, 
							PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
							PIE.DES_ITEM_ESTOQUE as DescricaoItemEstoque, 
							PIE.UNIDADE_MEDIDA as UnidadeMedida, 
							PIE.POSICAO_FISCAL as PosicaoFiscal,  
							PIE.COD_EAN_GTIN as CodigoEanGtin, 
							FMI.VAL_TOTAL_NOTA_ITEM as ValorTotalNotaItem, 
							FMC.CLIENTE as ClienteNotaFiscal, 
							PIE.GRUPO as GrupoItem, 
							PIE.MARCA as MarcaItem, 
							PCF.CEST as CestClassificacaoFiscal, 
							PIE.CEST  AS CestItem 
						FROM FAT_MOVIMENTO_CAPA FMC
						INNER JOIN FAT_MOVIMENTO_ITEM FMI ON 
							( FMC.EMPRESA = FMI.EMPRESA AND FMC.REVENDA = FMI.REVENDA AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
								AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO AND FMC.CONTADOR = FMI.CONTADOR )
						INNER JOIN PEC_ITEM_ESTOQUE PIE ON 
							( PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE )
						LEFT JOIN PEC_ITEM_REVENDA PIR ON 
							( PIR.EMPRESA = FMI.EMPRESA AND PIR.REVENDA = FMI.REVENDA AND PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE )
						LEFT JOIN PEC_CLASS_FISCAL PCF ON 
							( PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL AND PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM )
						INNER JOIN FAT_CLIENTE FCL ON 
							( FCL.CLIENTE = FMC.CLIENTE ) 
						WHERE 
							FMC.EMPRESA = :Empresa 
							AND FMC.REVENDA = :Revenda 
							AND FMC.STATUS = 'F' 
							AND FMC.INTEGRACAO_LIVRO_FISCAL = 'S' ";
                // The item filter is added separately here because this branch reads the item from
                // FMI, not POS.
                if (filtro.ItemEstoque.HasValue)
                {
                    sqlObterPecasTransferidasParaTerceiros += " AND FMI.ITEM_ESTOQUE = :ItemEstoque ";
                }
                sqlObterPecasTransferidasParaTerceiros += transacoesNaoConsideradas;
                // Only DataFinal limits this branch, strictly before it. When both dates were set
                // it has already been moved to 23:59:59; a lone DataFinal keeps the time it came
                // with.
                if (filtro.DataFinal.HasValue)
                {
                    sqlObterPecasTransferidasParaTerceiros += " AND FMC.DTA_ENTRADA_SAIDA < :DataFinal ";
                }
                // Keeps exit-type ('S') transactions only. It drops notes already used as a
                // service-order remittance, which the first branches list, and notes that another
                // note names as its FATOPERACAO_ORIGINAL.
                sqlObterPecasTransferidasParaTerceiros += @" AND EXISTS (SELECT TIPO_TRANSACAO FROM FAT_TIPO_TRANSACAO FTT 
							WHERE FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND FTT.TIPO = 'S')
						AND NOT EXISTS (SELECT OPO.CONTATO_NF_REMESSA FROM OFI_PECA_OS OPO
							WHERE OPO.EMPRESA = FMC.EMPRESA AND OPO.REVENDA = FMC.REVENDA AND OPO.CONTATO_NF_REMESSA = FMC.CONTATO)
						AND NOT EXISTS (SELECT FMC2.FATOPERACAO_ORIGINAL FROM FAT_MOVIMENTO_CAPA FMC2
							WHERE FMC2.EMPRESA = FMC.EMPRESA AND FMC2.REVENDA = FMC.REVENDA AND FMC2.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO) 
						GROUP BY FMI.ITEM_ESTOQUE, FMC.TIPO_TRANSACAO, FCL.NOME, FMC.DTA_ENTRADA_SAIDA, FMC.NUMERO_NOTA_FISCAL, FCL.CLIENTE, 
							PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE, PIE.UNIDADE_MEDIDA, PIE.POSICAO_FISCAL, PIE.COD_EAN_GTIN,
							FMC.CLIENTE, FMI.VAL_TOTAL_NOTA_ITEM, PIE.GRUPO, PIE.MARCA, PCF.CEST, PIE.CEST ";
            }

            // Optional transfer branch. It has the same shape as the invoice branch but has no
            // fiscal-book condition and no transaction-type list, and it requires
            // SUBTIPO_TRANSACAO 'S' as well as TIPO 'S'.
            if (filtro.IncluiTransferidosParaTerceiros)
            {
                sqlObterPecasTransferidasParaTerceiros += @" UNION SELECT 
							FMI.ITEM_ESTOQUE as ItemEstoque, 
							CAST('' AS VARCHAR(7)) as NumeroOs, 
							FMC.TIPO_TRANSACAO as TipoTransacao, 
							SUM(FMI.QUANTIDADE) as Quantidade, 
							SUM(PIR.BASE_ICMS_RETIDO) as BaseIcmsRetido, 
							SUM(COALESCE(PIR.VAL_ICMS_RETIDO, 0)) as ValorIcmsRetido, 
							FCL.NOME as NomeCliente, 
							FMC.DTA_ENTRADA_SAIDA as DataRemessa, 
							FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
							FCL.CLIENTE as CodigoCliente, 
							PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
							PIE.DES_ITEM_ESTOQUE as DescricaoItemEstoque, 
							PIE.UNIDADE_MEDIDA as UnidadeMedida, 
							PIE.POSICAO_FISCAL as PosicaoFiscal,  
							PIE.COD_EAN_GTIN as CodigoEanGtin, 
							FMI.VAL_TOTAL_NOTA_ITEM as ValorTotalNotaItem, 
							FMC.CLIENTE as ClienteNotaFiscal, 
							PIE.GRUPO as GrupoItem, 
							PIE.MARCA as MarcaItem, 
							PCF.CEST as CestClassificacaoFiscal, 
							PIE.CEST  AS CestItem 
						FROM FAT_MOVIMENTO_CAPA FMC
						INNER JOIN FAT_MOVIMENTO_ITEM FMI ON 
							( FMC.EMPRESA = FMI.EMPRESA AND FMC.REVENDA = FMI.REVENDA AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
								AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO AND FMC.CONTADOR = FMI.CONTADOR )
						INNER JOIN PEC_ITEM_ESTOQUE PIE ON 
							( PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE )
						LEFT JOIN PEC_ITEM_REVENDA PIR ON 
							( PIR.EMPRESA = FMI.EMPRESA AND PIR.REVENDA = FMI.REVENDA AND PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE )
						LEFT JOIN PEC_CLASS_FISCAL PCF ON 
							( PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL AND PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM )
						INNER JOIN FAT_CLIENTE FCL ON 
							( FCL.CLIENTE = FMC.CLIENTE ) 
						WHERE 
							FMC.EMPRESA = :Empresa 
							AND FMC.REVENDA = :Revenda 
							AND FMC.STATUS = 'F' ";
                // Item and final-date limits repeat the invoice branch's rules on FMI and FMC.
                if (filtro.ItemEstoque.HasValue)
                {
                    sqlObterPecasTransferidasParaTerceiros += " AND FMI.ITEM_ESTOQUE = :ItemEstoque ";
                }
                if (filtro.DataFinal.HasValue)
                {
                    sqlObterPecasTransferidasParaTerceiros += " AND FMC.DTA_ENTRADA_SAIDA < :DataFinal ";
                }
                sqlObterPecasTransferidasParaTerceiros += @" AND EXISTS (SELECT TIPO_TRANSACAO FROM FAT_TIPO_TRANSACAO FTT 
							WHERE FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO = 'S')
						AND NOT EXISTS (SELECT OPO.CONTATO_NF_REMESSA FROM OFI_PECA_OS OPO
							WHERE OPO.EMPRESA = FMC.EMPRESA AND OPO.REVENDA = FMC.REVENDA AND OPO.CONTATO_NF_REMESSA = FMC.CONTATO)
						AND NOT EXISTS (SELECT FMC2.FATOPERACAO_ORIGINAL FROM FAT_MOVIMENTO_CAPA FMC2
							WHERE FMC2.EMPRESA = FMC.EMPRESA AND FMC2.REVENDA = FMC.REVENDA AND FMC2.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO) 
						GROUP BY FMI.ITEM_ESTOQUE, FMC.TIPO_TRANSACAO, FCL.NOME, FMC.DTA_ENTRADA_SAIDA, FMC.NUMERO_NOTA_FISCAL, FCL.CLIENTE, 
							PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE, PIE.UNIDADE_MEDIDA, PIE.POSICAO_FISCAL, PIE.COD_EAN_GTIN,
							FMC.CLIENTE, FMI.VAL_TOTAL_NOTA_ITEM, PIE.GRUPO, PIE.MARCA, PCF.CEST, PIE.CEST ";
            }

            // Warehouse branch, always present: it reads PEC_ITEM_ARMAZEM rows with ANO and MES
            // both 0. It fills TipoTransacao with an empty string, NumeroNotaFiscal with 0 and
            // DataRemessa with :DataFinal, or null when no final date is given. PIE is joined on
            // PIR's columns, so a warehouse row appears only when its PIR row exists.
            sqlObterPecasTransferidasParaTerceiros += @" UNION 
							SELECT PIA.ITEM_ESTOQUE as ItemEstoque, 
								CAST('' AS VARCHAR(7)) as NumeroOs, 
								CAST('' AS VARCHAR(3)) as TipoTransacao, 
								PIA.QUANTIDADE as Quantidade, 
								SUM(PIR.BASE_ICMS_RETIDO) as BaseIcmsRetido, 
								SUM(COALESCE(PIR.VAL_ICMS_RETIDO, 0)) as ValorIcmsRetido, 
								FCL.NOME as NomeCliente,  
								" + (filtro.DataFinal.HasValue ? ":DataFinal" : "null") + @" as DataRemessa, 
								0 as NumeroNotaFiscal, 
								FCL.CLIENTE as CodigoCliente, 
								PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
								PIE.DES_ITEM_ESTOQUE as DescricaoItemEstoque, 
								PIE.UNIDADE_MEDIDA as UnidadeMedida, 
								PIE.POSICAO_FISCAL as PosicaoFiscal,  
								PIE.COD_EAN_GTIN as CodigoEanGtin, 
								PIR.VAL_ESTOQUE as ValorTotalNotaItem, 
								PIA.CLIENTE_ARMAZEM as ClienteNotaFiscal, 
								PIE.GRUPO as GrupoItem, 
								PIE.MARCA as MarcaItem, 
								PCF.CEST as CestClassificacaoFiscal, 
								PIE.CEST  AS CestItem 
							FROM PEC_ITEM_ARMAZEM PIA
							LEFT JOIN PEC_ITEM_REVENDA PIR ON 
								( PIR.EMPRESA = PIA.EMPRESA AND PIR.REVENDA = PIA.REVENDA AND PIR.ITEM_ESTOQUE = PIA.ITEM_ESTOQUE )
							INNER JOIN PEC_ITEM_ESTOQUE PIE ON 
								( PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE )
							LEFT JOIN PEC_CLASS_FISCAL PCF ON 
								( PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL AND PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM )
							INNER JOIN FAT_CLIENTE FCL ON 
								( FCL.CLIENTE = PIA.CLIENTE_ARMAZEM ) 
							WHERE 
								PIA.EMPRESA = :Empresa 
								AND PIA.REVENDA = :Revenda 
								AND PIA.ANO = 0 AND PIA.MES = 0 ";
            // PIA.QUANTIDADE is grouped on rather than summed, so each distinct warehouse quantity
            // stays its own row.
            sqlObterPecasTransferidasParaTerceiros += @" GROUP BY PIA.ITEM_ESTOQUE, PIA.QUANTIDADE, FCL.NOME, FCL.CLIENTE, 
							PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE, PIE.UNIDADE_MEDIDA, PIE.POSICAO_FISCAL, PIE.COD_EAN_GTIN,
							PIR.VAL_ESTOQUE, PIA.CLIENTE_ARMAZEM, PIE.GRUPO, PIE.MARCA, PCF.CEST, PIE.CEST ";
            // ORDER BY 1 sorts the entire union by ItemEstoque, so it must be the last text
            // appended.
            sqlObterPecasTransferidasParaTerceiros += " ORDER BY 1 ";
            // The filter supplies :Empresa, :Revenda and whichever of :ItemEstoque, :DataInicial
            // and :DataFinal the assembled text refers to.
            return DbContext.ObterLista<PecasTerceirosModel>(sqlObterPecasTransferidasParaTerceiros, filtro);

        }

        /// <summary>
        /// Returns two display modes, with 'T' as the default. 'P' is the code that
        /// ObterListaPecasPertenceTerceiros checks to switch on return deduction and the entry-only
        /// filter.
        /// </summary>
        public OpcoesTipoMostrarNotasModel TipoMostrarNotas()
        {
            var opcoesTipoMostrarNotas = new List<TipoMostrarNotasModel>();

            opcoesTipoMostrarNotas.Add(new TipoMostrarNotasModel() { Codigo = 'T', Descricao = "Todas as notas de Entrada/Saída Pertencente a Terceiros." });
            opcoesTipoMostrarNotas.Add(new TipoMostrarNotasModel() { Codigo = 'P', Descricao = "Só notas pendentes de Saída (devolução) Pertencente a Terceiros." });

            return new OpcoesTipoMostrarNotasModel
            {
                CodigoDefault = 'T',
                ListaOpcoes = opcoesTipoMostrarNotas
            };
        }

        /// <summary>
        /// Lists third-party parts held by the dealer, taken from transaction subtypes 'P' and 'R',
        /// and from 'N' when the fiscal operation is marked SIMPLES_REMESSA_LANRERIA = 'S'. Entries
        /// count as positive quantities and outputs as negative quantities.
        /// </summary>
        public List<PecasPertenceTerceirosModel> ObterListaPecasPertenceTerceiros(FiltroPecasPertenceTerceirosModel filtro)
        {
            // With an item filter, the return subquery matches the bound item. Without one, it
            // correlates to the outer row's FMI item.
            var itemNaNotaPeriodoEx = filtro.ItemEstoque.HasValue ? "FMI3.ITEM_ESTOQUE = :ItemEstoque" : "FMI3.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE";

            // In 'P' mode this is a correlated subquery that sums quantities on finalized exit
            // notes of subtype P or R whose FATOPERACAO_ORIGINAL_PT points at the outer note,
            // which is the amount already returned against it. In any other mode it is the literal
            // 0. The same text is inserted both in the select list and in the 'P' filter.
            string parametrosEACampoItemEstoque = filtro.TipoMostrarNotas == 'P' ? @"(SELECT SUM(COALESCE(FMI3.QUANTIDADE, 0)) 
							FROM FAT_MOVIMENTO_CAPA FMC3, FAT_MOVIMENTO_ITEM FMI3, FAT_TIPO_TRANSACAO FTT2
							WHERE FTT2.TIPO_TRANSACAO = FMI3.TIPO_TRANSACAO AND FTT2.SUBTIPO_TRANSACAO in ('P', 'R')
								AND FTT2.TIPO = 'S' AND FMI3.EMPRESA = FMI.EMPRESA AND FMI3.REVENDA = FMI.REVENDA 
								AND " + itemNaNotaPeriodoEx + @" AND FMC3.EMPRESA = FMI3.EMPRESA
								AND FMC3.REVENDA = FMI3.REVENDA AND FMC3.NUMERO_NOTA_FISCAL = FMI3.NUMERO_NOTA_FISCAL
								AND FMC3.SERIE_NOTA_FISCAL = FMI3.SERIE_NOTA_FISCAL AND FMC3.TIPO_TRANSACAO = FMI3.TIPO_TRANSACAO
								AND FMC3.CONTADOR = FMI3.CONTADOR AND FMC3.STATUS = 'F' AND FMC3.FATOPERACAO_ORIGINAL_PT = FMC.FATOPERACAO)" : "0";

            #region MONTAGEM SELECT

            // Quantidade is the item quantity minus the returned amount, negated for exits. In 'P'
            // mode an entry of 10 with 4 returned gives 6; in 'T' mode an exit of 3 gives -3. The
            // FTT join keeps subtypes P and R, plus N when the fiscal operation is flagged
            // SIMPLES_REMESSA_LANRERIA = 'S'; a null CFO drops the N case.
            string sqlObterPecasPertenceATerceiros = $@"SELECT 
							FMI.ITEM_ESTOQUE as ItemEstoque, 
							CAST('' AS VARCHAR(7)) as NumeroOs, 
							FMC.TIPO_TRANSACAO as TipoTransacao, 
							((FMI.QUANTIDADE - COALESCE({parametrosEACampoItemEstoque}, 0))  * 
									(CASE
										WHEN FTT.TIPO = 'S' THEN -1
										ELSE 1
									END)) as Quantidade, 
							PIR.BASE_ICMS_RETIDO as BaseIcmsRetido, 
							PIR.VAL_ICMS_RETIDO as ValorIcmsRetido, 
							FCL.NOME as NomeCliente, 
							FMC.DTA_ENTRADA_SAIDA as DataRemessa, 
							FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
							FCL.CLIENTE as CodigoCliente, 
							PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
							PIE.DES_ITEM_ESTOQUE as DescricaoItemEstoque, 
							PIE.UNIDADE_MEDIDA as UnidadeMedida, 
							PIE.POSICAO_FISCAL as PosicaoFiscal,  
							PIE.COD_EAN_GTIN as CodigoEanGtin, 
							FMI.VAL_TOTAL_NOTA_ITEM as ValorTotalNotaItem, 
							FMC.CLIENTE as ClienteNotaFiscal, 
							PIE.GRUPO as GrupoItem, 
							PIE.MARCA as MarcaItem, 
							PCF.CEST as CestClassificacaoFiscal, 
							PIE.CEST  AS CestItem,
							FTT.TIPO as TipoMovimento,
							GCT.ORIGEM OrigemCodigoTributacao,
							GCT.CODIGO_CST CodigoSubstituicao,
							GCT.OPERACAO_FISCAL OperacaoFiscal
						FROM FAT_MOVIMENTO_CAPA FMC 
						INNER JOIN FAT_MOVIMENTO_ITEM FMI ON 
							( FMC.EMPRESA = FMI.EMPRESA AND FMC.REVENDA = FMI.REVENDA AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
								AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO AND FMC.CONTADOR = FMI.CONTADOR )
						INNER JOIN PEC_ITEM_ESTOQUE PIE ON 
							( PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE )
						LEFT JOIN PEC_ITEM_REVENDA PIR ON 
							( PIR.EMPRESA = FMI.EMPRESA AND PIR.REVENDA = FMI.REVENDA AND PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE )
						LEFT JOIN PEC_CLASS_FISCAL PCF ON 
							( PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL AND PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM )
						INNER JOIN FAT_CLIENTE FCL ON 
							( FCL.CLIENTE = FMC.CLIENTE ) 
						LEFT OUTER JOIN FAT_CODFISCAL_OPERACAO CFO ON 
							(FMI.EMPRESA = CFO.EMPRESA
								AND FMI.REVENDA = CFO.REVENDA
								AND FMI.CODFISCAL_OPERACAO = CFO.CODFISCAL_OPERACAO)
						INNER JOIN FAT_TIPO_TRANSACAO FTT ON
							(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
							AND (FTT.SUBTIPO_TRANSACAO IN ('P', 'R')
							OR ((FTT.SUBTIPO_TRANSACAO IN ('N')
							AND CFO.SIMPLES_REMESSA_LANRERIA = 'S'))))
						INNER JOIN GER_CODIGO_TRIBUTACAO GCT ON 
							(GCT.EMPRESA  = FMI.EMPRESA AND GCT.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
						WHERE 
							FMC.EMPRESA = :Empresa 
							AND FMC.REVENDA = :Revenda 
							AND FMC.STATUS = 'F' 
							AND FMC.INTEGRACAO_LIVRO_FISCAL = 'S'";

            // Item filter for the first branch only; the free-description branch adds its own on
            // PIE2.
            if (filtro.ItemEstoque.HasValue)
            {
                sqlObterPecasPertenceATerceiros += " AND FMI.ITEM_ESTOQUE = :ItemEstoque ";
            }

            // These EXISTS checks repeat the FTT join's conditions and refer to CFO from the outer
            // join. The alias FTT inside them belongs to the subqueries.
            sqlObterPecasPertenceATerceiros += $@"	and exists (
							select
								TIPO_TRANSACAO
							from
								FAT_TIPO_TRANSACAO FTT
							where
								FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO )
							and exists (
							select
								TIPO_TRANSACAO
							from
								FAT_TIPO_TRANSACAO FTT
							where
								FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								and (FTT.SUBTIPO_TRANSACAO in ('P', 'R')
									OR ((FTT.SUBTIPO_TRANSACAO IN ('N')
										AND CFO.SIMPLES_REMESSA_LANRERIA = 'S'))))";

            // In 'P' mode only entries with quantity still pending are kept. An entry of 10 with
            // 10 returned is dropped, while one with 4 returned stays and shows 6.
            if (filtro.TipoMostrarNotas == 'P')
            {
                sqlObterPecasPertenceATerceiros += $" AND FTT.TIPO = 'E' AND (COALESCE({parametrosEACampoItemEstoque}, 0) < FMI.QUANTIDADE) ";
            }

            #endregion

            #region UNION

            // Free-description branch: items typed on the note (FAT_MOVIMENTO_DESC_LIVRE) are
            // matched to stock by ITEM_ESTOQUE_PUB = CODIGO_ITEM and must have a PEC_GRUPO row.
            // ClienteNotaFiscal is fixed at 0 and CEST comes from a scalar subquery. The 'P'
            // return deduction and entry filter are not applied here, so these rows keep the full
            // signed quantity. The fiscal-book condition is also absent.
            sqlObterPecasPertenceATerceiros += @" UNION 
						SELECT 
							PIE2.ITEM_ESTOQUE AS ItemEstoque,
							CAST('' AS VARCHAR(7)) AS NumeroOs,
							FMC2.TIPO_TRANSACAO AS TipoTransacao,
							(FMDL.QUANTIDADE * 
								(CASE
									WHEN FTT.TIPO = 'S' THEN -1
									ELSE 1
								END)) AS Quantidade,
							PIR2.BASE_ICMS_RETIDO AS BaseIcmsRetido,
							PIR2.VAL_ICMS_RETIDO AS ValorIcmsRetido,
							FCL2.NOME AS NomeCliente,
							FMC2.DTA_ENTRADA_SAIDA AS DataRemessa,
							FMC2.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,
							FCL2.CLIENTE AS CodigoCliente,
							PIE2.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
							PIE2.DES_ITEM_ESTOQUE AS DescricaoItemEstoque,
							PIE2.UNIDADE_MEDIDA AS UnidadeMedida,
							PIE2.POSICAO_FISCAL AS PosicaoFiscal,
							PIE2.COD_EAN_GTIN AS CodigoEanGtin,
							FMDL.VAL_TOTAL_NOTA_ITEM AS ValorTotalNotaItem,
							(0) AS ClienteNotaFiscal,
							PIE2.GRUPO AS GrupoItem,
							PIE2.MARCA AS MarcaItem,
							(
								SELECT
									CEST
								FROM
									PEC_CLASS_FISCAL PCF
								WHERE
									PCF.CLASSIFICACAO = PIE2.POSICAO_FISCAL
								AND PCF.COD_SEGMENTO_NCM = PIE2.COD_SEGMENTO_NCM) CestClassificacaoFiscal,
							PIE2.CEST AS CestItem,
							FTT.TIPO TipoMovimento,
							GCT2.ORIGEM AS OrigemCodigoTributacao,
							GCT2.CODIGO_CST AS CodigoSubstituicao,
							GCT2.OPERACAO_FISCAL AS OperacaoFiscal
						FROM FAT_MOVIMENTO_CAPA FMC2
							INNER JOIN FAT_MOVIMENTO_DESC_LIVRE FMDL ON
								(FMC2.EMPRESA = FMDL.EMPRESA
								AND FMC2.REVENDA = FMDL.REVENDA
								AND FMC2.NUMERO_NOTA_FISCAL = FMDL.NUMERO_NOTA_FISCAL
								AND FMC2.SERIE_NOTA_FISCAL = FMDL.SERIE_NOTA_FISCAL
								AND FMC2.TIPO_TRANSACAO = FMDL.TIPO_TRANSACAO
								AND FMC2.CONTADOR = FMDL.CONTADOR)
							INNER JOIN PEC_ITEM_ESTOQUE PIE2 ON
								(PIE2.EMPRESA = FMDL.EMPRESA
								AND PIE2.ITEM_ESTOQUE_PUB = FMDL.CODIGO_ITEM)
							LEFT JOIN PEC_ITEM_REVENDA PIR2 ON
								(PIR2.EMPRESA = FMDL.EMPRESA
								AND PIR2.REVENDA = FMDL.REVENDA
								AND PIR2.ITEM_ESTOQUE = PIE2.ITEM_ESTOQUE)
							INNER JOIN FAT_CLIENTE FCL2 ON
								(FCL2.CLIENTE = FMC2.CLIENTE)
							INNER JOIN PEC_GRUPO GRP2 ON
								(GRP2.MARCA = PIE2.MARCA
								AND GRP2.GRUPO = PIE2.GRUPO)
							INNER JOIN GER_CODIGO_TRIBUTACAO GCT2 ON
								(GCT2.EMPRESA = FMDL.EMPRESA
								AND GCT2.CODIGO_TRIBUTACAO = PIE2.CODIGO_TRIBUTACAO_S
								AND PIE2.ITEM_ESTOQUE_PUB = FMDL.CODIGO_ITEM)
							LEFT OUTER JOIN FAT_CODFISCAL_OPERACAO CFO2 ON
								(FMDL.EMPRESA = CFO2.EMPRESA
								AND FMDL.REVENDA = CFO2.REVENDA
								AND FMDL.CODFISCAL_OPERACAO = CFO2.CODFISCAL_OPERACAO)
							INNER JOIN FAT_TIPO_TRANSACAO FTT ON
								(FTT.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO
								AND (FTT.SUBTIPO_TRANSACAO IN ('P', 'R')
								OR ((FTT.SUBTIPO_TRANSACAO IN ('N')
								AND CFO2.SIMPLES_REMESSA_LANRERIA = 'S'))))
						WHERE
							FMC2.EMPRESA = :Empresa
							AND FMC2.REVENDA = :Revenda
							AND FMC2.STATUS = 'F'
							" + (filtro.ItemEstoque.HasValue ? "AND PIE2.ITEM_ESTOQUE = :ItemEstoque" : "") + @"
							AND EXISTS (
								SELECT
									TIPO_TRANSACAO
								FROM
									FAT_TIPO_TRANSACAO FTT
								WHERE
									FTT.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO
								AND FTT.SUBTIPO_TRANSACAO IN ('P', 'R') 
								OR ((FTT.SUBTIPO_TRANSACAO IN ('N') AND CFO2.SIMPLES_REMESSA_LANRERIA = 'S')))";

            #endregion

            // Sorts both branches together by ItemEstoque.
            sqlObterPecasPertenceATerceiros += " ORDER BY 1 ";
            // :ItemEstoque is referenced only when the filter has a value, so the remaining named
            // parameters are always :Empresa and :Revenda.
            return DbContext.ObterLista<PecasPertenceTerceirosModel>(sqlObterPecasPertenceATerceiros, filtro);
        }
    }
}
