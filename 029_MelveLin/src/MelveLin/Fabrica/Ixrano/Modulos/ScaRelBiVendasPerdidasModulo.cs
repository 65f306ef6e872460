/*
 * Builds a lost-sales report by running two SQL queries and merging them in memory. The first
 * query lists recovery service orders linked to closed lost-sale records. The second query
 * produces the full report row, with customer, stock and motive columns. Both queries take the
 * same filter object and optional transaction, and both are limited by the company and branch
 * parameters and by an emission-date range. Recovery values are then copied onto the report rows
 * whose origin order and product code match, and the report list itself is returned with those
 * changes.
 */
using MelveLin.Utils;
using System.Collections.Generic;
using System.Linq;
using System;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Query execution goes through DbContext, and date literals take their database kind from
    /// ConexaoDat.BancoDados. Neither member is declared in this class; both are used as members
    /// this class can reach.
    /// </summary>
    public class ScaRelBiVendasPerdidasModulo : BaseModulo
    {
        /// <summary>
        /// The filter supplies the :Empresa and :Revenda bind values and the DtaInicio and DtaFim
        /// bounds. The optional transaction is handed unchanged to both queries. The result holds
        /// every row of the second query, and recovery fields are filled only on rows that some
        /// recovery row matches.
        /// </summary>
        public List<ScaRelBiVendasPerdidasResult> ObterListaObterDadosRelatorioVendasPerdidas(ScaRelBiRequest filtro,
                                                                                              System.Data.IDbTransaction transaction = null)
        {
            // Only lost sales whose SCA_DTA_ENCERRADO is set contribute here. The budget row links
            // to the lost sale through NRO_OS_ORIGEM, and the product comes from the parts on the
            // joined service order. DISTINCT removes the duplicates that the one-to-many joins
            // produce. The date bounds go through PrimeiroDia or UltimoDia and then DataPSql, and
            // they are interpolated into the SQL text as literals. Company and branch, by
            // contrast, stay bind parameters.
            var sqlRecuperacao = $@"select DISTINCT 
										oo.NRO_OS_ORIGEM OsOrigem,
										oos.NRO_OS OsRecuperacao,
										CASE 
											WHEN (oos.NRO_OS IS NOT NULL) THEN 1 
											ELSE 0
									    END Recuperacao,
										pie.ITEM_ESTOQUE_PUB Produto,
										oo.DTA_RECUPERACAO DataRecuperacao
										FROM 
										SCA_PARAMETRO sp
										INNER JOIN OFI_ORCAMENTO oo ON (oo.EMPRESA = sp.EMPRESA AND 
																		oo.REVENDA = sp.REVENDA)
										INNER JOIN OFI_ORDEM_SERVICO oos ON (oos.EMPRESA = oo.EMPRESA AND 
																			 oos.REVENDA = oo.REVENDA AND 
																			 oos.CONTATO = oo.CONTATO)
										INNER JOIN OFI_SOLICITACAO os ON (os.EMPRESA = oos.EMPRESA AND 
																		  os.REVENDA = oos.REVENDA AND 
																		  os.CONTATO = oos.CONTATO)
										INNER JOIN PEC_VENDA_PERDIDA pvp ON (pvp.EMPRESA = oo.EMPRESA AND 
																			 pvp.REVENDA = oo.REVENDA AND 
																			 pvp.NRO_OS = oo.NRO_OS_ORIGEM)
										INNER JOIN OFI_PECA_OS opo ON (opo.EMPRESA = oos.EMPRESA AND 
																	   opo.REVENDA = oos.REVENDA AND 
																	   opo.NRO_OS = oos.NRO_OS)
										INNER JOIN PEC_ITEM_ESTOQUE pie ON (pie.EMPRESA = opo.EMPRESA AND 
																			pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE)
										WHERE
										sp.EMPRESA = :Empresa AND 
										sp.REVENDA = :Revenda AND 
										pvp.SCA_DTA_ENCERRADO IS NOT NULL 
										AND oos.DTA_EMISSAO BETWEEN {filtro.DtaInicio.PrimeiroDia().DataPSql(ConexaoDat.BancoDados)} AND 
										{filtro.DtaFim.UltimoDia().DataPSql(ConexaoDat.BancoDados)} ";

            // This query has no SCA_DTA_ENCERRADO filter, so open lost sales appear too, and
            // RecuperacaoParcialTotal shows 'SIM' only when that date is set. DtaBase takes the
            // emission date when SITUACAO_OS is 0 or 1 and the closing date otherwise.
            // QtdeDispEstoque is the accounting quantity minus committed, budgeted, ordered,
            // workshop-reserved and reserved quantities, for example 10-2-1-0-1-3 = 3. The
            // closing-user columns take the first non-null of EXT, GAR, INT and REV, in that
            // order. Each motive flag is 1 only on an exact DES_MOTIVO text match, so an unlisted
            // motive leaves every flag at 0.
            var sqlVendasPerdidas = $@"SELECT 
											DISTINCT 
											sp.NUMERO_DN DealerId, 
											CASE
												WHEN (oos.SITUACAO_OS = 0 OR oos.SITUACAO_OS = 1) THEN oos.DTA_EMISSAO 
												ELSE oos.DTA_ENCERRAMENTO 
												END DtaBase, 
											pvp.NRO_OS OsOrigem, 
											os.TIPO_SERVICO TipoOsOrigem,  
											CASE 
												WHEN (sosd.NRO_OS = pvp.NRO_OS) THEN sctos.COD_TIPO_ORDEM_SERVICO 
												ELSE NULL
												END AgrupamentoOsOrigem, 
											fc.NOME Cliente, 
											case FC.FISJUR when 'J' then (select cast(CGC as varchar(14))
																			from FAT_PESSOA_JURIDICA
																		   where CLIENTE = FC.CLIENTE)
															else (select cast(CPF as varchar(11))
																	from FAT_PESSOA_FISICA
																   where CLIENTE = FC.CLIENTE) 
												end CnpjCpf,  
											oa.CHASSI IdentificacaoVeiculo, 
											CASE 
												WHEN (oos.SITUACAO_OS = 0) THEN 'Aberta' 
												WHEN (oos.SITUACAO_OS = 9) THEN 'Fechada' 
												ELSE NULL
												END StatusOs, 
											oos.DTA_EMISSAO DataAberturaOs, 
											oos.DTA_ENCERRAMENTO DataFechamentoOs, 
											CASE 
												WHEN (pie.CATEGORIA IS NOT NULL) THEN pie.CATEGORIA 
												ELSE os2.CATEGORIA_SERVICO
												END Linha, 
											CASE 
												WHEN (pie.ITEM_ESTOQUE_PUB IS NOT NULL) THEN pie.ITEM_ESTOQUE_PUB 
												ELSE om.MAODEOBRA
												END Produto, 
											CASE 
												WHEN (pie.ITEM_ESTOQUE_PUB IS NOT NULL) THEN pie.DES_ITEM_ESTOQUE 
												ELSE om.DES_MAODEOBRA
												END DescricaoServicosProprios, 
											(pir.QTD_CONTABIL - pir.QTD_COMPROMETIDA - pir.QTD_ORCADA - pir.QTD_PEDIDA - pir.QTD_RES_OFICINA - pir.QTD_RESERVA) QtdeDispEstoque, 
											pvp.QUANTIDADE Qtde, 
											gm.NOME_MARCA Marca,  
											CASE 
												WHEN (fmv.VEICULO IS NOT NULL) and (CASE WHEN fmv.VEICULO = '' THEN 0 ELSE 1 END = 1) and (fmv.EMPRESA = oos.EMPRESA) and (fmv.REVENDA = oos.REVENDA) THEN 'Local' 
												WHEN (fmv.VEICULO IS NOT NULL) and (CASE WHEN fmv.VEICULO = '' THEN 0 ELSE 1 END = 1) and (fmv.EMPRESA = oos.EMPRESA) and (fmv.REVENDA <> oos.REVENDA) THEN 'Local-Grupo' 
												ELSE 'Passagem'
												END TipoCliente, 
											CASE 
												WHEN (oo.NRO_OS_ORIGEM IS NOT NULL) AND (oos.USU_FECHAMENTO_EXT IS NOT NULL) THEN oos.USU_FECHAMENTO_EXT 
												WHEN (oo.NRO_OS_ORIGEM IS NOT NULL) AND (oos.USU_FECHAMENTO_GAR IS NOT NULL) THEN oos.USU_FECHAMENTO_GAR 
												WHEN (oo.NRO_OS_ORIGEM IS NOT NULL) AND (oos.USU_FECHAMENTO_INT IS NOT NULL) THEN oos.USU_FECHAMENTO_INT 
												WHEN (oo.NRO_OS_ORIGEM IS NOT NULL) AND (oos.USU_FECHAMENTO_REV IS NOT NULL) THEN oos.USU_FECHAMENTO_REV 
												ELSE NULL 
												END UserRespOrigem, 
											CASE 
												WHEN (oos.NRO_OS IS NOT NULL) AND (oos.USU_FECHAMENTO_EXT IS NOT NULL) THEN oos.USU_FECHAMENTO_EXT 
												WHEN (oos.NRO_OS IS NOT NULL) AND (oos.USU_FECHAMENTO_GAR IS NOT NULL) THEN oos.USU_FECHAMENTO_GAR 
												WHEN (oos.NRO_OS IS NOT NULL) AND (oos.USU_FECHAMENTO_INT IS NOT NULL) THEN oos.USU_FECHAMENTO_INT 
												WHEN (oos.NRO_OS IS NOT NULL) AND (oos.USU_FECHAMENTO_REV IS NOT NULL) THEN oos.USU_FECHAMENTO_REV 
												ELSE NULL 
												END UserRespRecup, 
											CASE 
												WHEN (oos.SITUACAO_OS = 0) THEN 'Aberta' 
												WHEN (oos.SITUACAO_OS = 9) THEN 'Fechada' 
												ELSE NULL
												END Situacao, 
											fv.VENDEDOR ApresentUser, 
											pvp.DATA_1_APRESENTACAO Data1Apresentacao, 
											pvp.DATA_2_APRESENTACAO Data2Apresentacao, 
											pvp.DATA_3_APRESENTACAO Data3Apresentacao, 
											pvp.DATA_4_APRESENTACAO Data4Apresentacao, 
											CASE 
												WHEN (oo.SCA_ORIGEM_REC = 1) THEN 'Agendamento' 
												WHEN (oo.SCA_ORIGEM_REC = 2) THEN 'CheckList' 
												WHEN (oo.SCA_ORIGEM_REC = 3) THEN 'Oficina' 
												WHEN (oo.SCA_ORIGEM_REC = 4) THEN 'Orcamento Avulso' 
												ELSE NULL
												END Origem,
											CASE 
												WHEN (oo.SCA_ORIGEM_REC = 1) THEN 1 
												ELSE 0
												END RecuperacaoAgendamento, 
											CASE 
												WHEN (oo.SCA_ORIGEM_REC = 2) THEN 1 
												ELSE 0
												END RecuperacaoChecklist, 
											CASE 
												WHEN (oo.SCA_ORIGEM_REC = 3) THEN 1 
												ELSE 0
												END RecuperacaoOficina, 
											CASE 
												WHEN (oo.SCA_ORIGEM_REC = 4) THEN 1 
												ELSE 0
												END RecuperacaoOrcamentoAvulso, 
											gr.REVENDA FilialRecuperadora, 
											gr.REVENDA FilialVendaPerdida, 
											pvp.DTA_VENDA_PERDIDA DataVendaPerdida, 
											CASE 
												WHEN (pvp.SCA_DTA_ENCERRADO IS NOT NULL) THEN 'SIM' 
												ELSE 'NÃO' 
												END RecuperacaoParcialTotal, 
											CASE 
												WHEN (oo.SCA_ORIGEM_REC = 1) THEN 'SIM' 
												ELSE 'NÃO' 
												END RecuperacaoAgendamentoSimNao, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Indisponibilidade_de_peca') THEN 1 
												ELSE 0 
												END IndisponibilidadePeca,
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Preco') THEN 1 
												ELSE 0 
												END Preco, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Condicao_de_pagamento') THEN 1 
												ELSE 0 
												END CondicaoPagamento, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Indisponibilidade_do_cliente') THEN 1 
												ELSE 0 
												END IndisponibilidadeCliente, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Credito_Cadastro') THEN 1 
												ELSE 0 
												END CreditoCadastro, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Especulacao') THEN 1 
												ELSE 0 
												END Especulacao, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Indisponibilidade_de_M_O') THEN 1 
												ELSE 0 
												END IndisponibilidadeMO, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Indisponibilidade_de_Servico_de_terceiros') THEN 1 
												ELSE 0 
												END IndisponibilidadeServicoTerceiros, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Indisponibilidade_da_peca_na_Fabrica_BO') THEN 1 
												ELSE 0 
												END IndisponibilidadePecaFabricaBo, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Prazo_de_entrega_pela_Fabrica') THEN 1 
												ELSE 0 
												END PrazoEntregaPelaFabrica, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Erro_de_especificacao') THEN 1 
												ELSE 0 
												END ErroEspecificacao, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Financiamento') THEN 1 
												ELSE 0 
												END Financiamento, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Diferenca_de_estoque_fisico_contabil') THEN 1 
												ELSE 0 
												END DiferencaEstoqueFisicoContabil, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Reforma') THEN 1 
												ELSE 0 
												END Reforma, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Recusa_de_produto_servico_ofertado') THEN 1 
												ELSE 0 
												END RecusaProdutoServicoOfertado, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Expiracao_de_orcamento') THEN 1 
												ELSE 0 
												END ExpiracaoOrcamento, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Atendido_por_linha_produto_alternativo') THEN 1 
												ELSE 0 
												END AtendidoLinhaProdutoAlternativo, 
											CASE 
												WHEN (pvp.DES_MOTIVO = 'Indisponibilidade_de_Recursos') THEN 1 
												ELSE 0 
												END IndisponibilidadeRecursos 
											FROM
											SCA_PARAMETRO sp
											INNER JOIN OFI_ORDEM_SERVICO oos ON (oos.EMPRESA = sp.EMPRESA AND 
																				 oos.REVENDA = sp.REVENDA) 
											INNER JOIN OFI_ORCAMENTO oo ON (oo.EMPRESA = oos.EMPRESA AND 
																			oo.REVENDA = oos.REVENDA AND 
																			oo.CONTATO = oos.CONTATO)
											INNER JOIN OFI_SOLICITACAO os ON (os.EMPRESA = oo.EMPRESA AND 
																			  os.REVENDA = oo.REVENDA AND 
																			  os.CONTATO = oo.CONTATO) 
											INNER JOIN SCA_ORDEM_SERVICO_DETALHE sosd ON (sosd.EMPRESA = os.EMPRESA AND 
																						  sosd.REVENDA = os.REVENDA AND 
																						  sosd.CONTATO = os.CONTATO AND (
																						  sosd.NRO_OS = oo.NRO_OS_ORIGEM OR 
																						  sosd.NRO_OS = oos.NRO_OS)) 
											INNER JOIN SCA_CAD_TIPO_ORDEM_SERVICO sctos ON (sctos.ID_TIPO_ORDEM_SERVICO = sosd.ID_TIPO_ORDEM_SERVICO) 
											INNER JOIN CAC_CONTATO cc ON (cc.EMPRESA = oos.EMPRESA AND 
																		  cc.REVENDA = oos.REVENDA AND 
																		  cc.CONTATO = oos.CONTATO) 
											INNER JOIN FAT_CLIENTE fc ON (fc.CLIENTE = cc.CLIENTE) 
											INNER JOIN OFI_ATENDIMENTO oa ON (oa.EMPRESA = cc.EMPRESA AND 
																			  oa.REVENDA = cc.REVENDA AND 
																			  oa.CONTATO = cc.CONTATO) 
											INNER JOIN OFI_PECA_OS opo ON (opo.EMPRESA = oos.EMPRESA AND 
																		   opo.REVENDA = oos.REVENDA AND 
																		   opo.NRO_OS = oos.NRO_OS) 
											INNER JOIN OFI_SERVICO_OS oso ON (oso.EMPRESA = oos.EMPRESA AND 
																			  oso.REVENDA = oos.REVENDA AND 
																			  oso.NRO_OS = oos.NRO_OS AND 
																			  oso.CONTATO = oos.CONTATO) 								
											INNER JOIN OFI_SERVICO os2 ON (os2.EMPRESA = oso.EMPRESA AND 
																	       os2.SERVICO = oso.SERVICO)
											INNER JOIN OFI_MAODEOBRA om ON (om.EMPRESA = os2.EMPRESA AND 
																		    om.MAODEOBRA = os2.MAODEOBRA) 
											INNER JOIN PEC_VENDA_PERDIDA pvp ON (pvp.EMPRESA = opo.EMPRESA AND 
																			     pvp.REVENDA = opo.REVENDA AND 
																			     pvp.CONTATO = opo.CONTATO AND 
																			     pvp.NRO_OS = opo.NRO_OS) 
											INNER JOIN PEC_ITEM_ESTOQUE pie ON (pie.EMPRESA = pvp.EMPRESA AND 
																				pie.ITEM_ESTOQUE = pvp.ITEM_ESTOQUE)
											INNER JOIN PEC_ITEM_REVENDA pir ON (pir.EMPRESA = pie.EMPRESA AND 
																				pir.ITEM_ESTOQUE = pie.ITEM_ESTOQUE)
											INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON (ofs.CHASSI = oa.CHASSI) 
											INNER JOIN VEI_MODELO vm ON (vm.EMPRESA = ofs.EMPRESA AND 
																		vm.MODELO = ofs.MODELO) 
											INNER JOIN VEI_FAMILIA vf ON (vf.EMPRESA = vm.EMPRESA AND 
																		  vf.FAMILIA = vm.FAMILIA)
											INNER JOIN GER_MARCA gm ON (gm.MARCA = vf.MARCA)
											LEFT JOIN FAT_MOVIMENTO_CAPA fmc ON (fmc.EMPRESA = oos.EMPRESA AND 
																				 fmc.REVENDA = oos.REVENDA AND 
																				 fmc.CONTATO = oos.CONTATO) 
											LEFT JOIN FAT_MOVIMENTO_VEICULO fmv ON (fmv.EMPRESA = fmc.EMPRESA AND 
																					fmv.REVENDA = fmc.REVENDA AND 
																					fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL AND 
																					fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL AND 
																					fmv.CONTADOR = fmc.CONTADOR AND 
																					fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO) 
											INNER JOIN GER_REVENDA gr ON (gr.EMPRESA = oos.EMPRESA AND 
																		  gr.REVENDA = oos.REVENDA) 
											INNER JOIN FAT_VENDEDOR fv ON (fv.EMPRESA = pvp.EMPRESA and 
																		   fv.REVENDA = pvp.REVENDA and
																		   fv.SIGLA_CONSULTOR = pvp.APRESENT_USER)
											WHERE
												sp.EMPRESA = :Empresa AND 
												sp.REVENDA = :Revenda 
												AND oos.DTA_EMISSAO BETWEEN {filtro.DtaInicio.PrimeiroDia().DataPSql(ConexaoDat.BancoDados)} AND 
												{filtro.DtaFim.UltimoDia().DataPSql(ConexaoDat.BancoDados)} ";

            // The recovery rows feed only the merge loop below. They are never returned
            // themselves.
            var recuperacoes = DbContext.ObterLista<ScaRelBiVendasPerdidasRecuperacaoResult>(sqlRecuperacao, filtro, transaction);
            // Because every join except the two movement tables is INNER, a lost sale is dropped
            // when any joined record is absent. Such records include a seller whose
            // SIGLA_CONSULTOR equals APRESENT_USER, or a follow-up record for the chassis.
            // TipoCliente falls back to 'Passagem' when the LEFT JOINs find no non-empty vehicle
            // movement. It is 'Local' for the same company and branch, and 'Local-Grupo' for the
            // same company but another branch.
            var vendasPerdidas = DbContext.ObterLista<ScaRelBiVendasPerdidasResult>(sqlVendasPerdidas, filtro, transaction);

            // Each recovery row scans the whole report list, so the cost grows with the product of
            // the two list sizes. When several recovery rows share one key, each later row
            // overwrites what the earlier ones wrote, and the last one processed decides the final
            // values.
            foreach (var result in recuperacoes)
            {
                // Rows are matched on origin order plus product code. Every duplicate row in vendasPerdidas
                // with that key is updated.
                vendasPerdidas.FindAll(x => x.OsOrigem == result.OsOrigem &&
                                   x.Produto == result.Produto)
                     .ForEach(x =>
                     {
                         // An unmatched report row keeps whatever OsRecuperacao the second query's
                         // mapping left, because only matched rows are assigned here.
                         x.OsRecuperacao = result.OsRecuperacao;
                         // Recuperacao is 1 when the joined recovery order number is present and 0
                         // otherwise.
                         x.Recuperacao = result.Recuperacao;
                         // The recovery query selects no order-type columns, so the recovery type
                         // and grouping copy the row's own origin values. These are TipoOsOrigem
                         // and AgrupamentoOsOrigem, where AgrupamentoOsOrigem is null unless the
                         // detail row belonged to the origin order.
                         x.TipoOsRecup = x.TipoOsOrigem;
                         x.AgrupamentoOsRecup = x.AgrupamentoOsOrigem;
                         // The recovery date is the budget's DTA_RECUPERACAO, not a date taken
                         // from the recovery service order.
                         x.DataRecuperacao = result.DataRecuperacao;
                         // The lost-sale date has its time cleared by ZeraHora before DaysBetween
                         // measures up to the recovery date, and the result is cast to a nullable
                         // int. If ZeraHora yields null, .Value throws InvalidOperationException,
                         // which stops the loop and the method without returning anything.
                         x.TempoRecuperacaoDias = (Int32?)x.DataVendaPerdida.ZeraHora()!.Value.DaysBetween(result.DataRecuperacao);
                     });
            }

            // The caller receives the second query's list, changed in place. Rows with no matching
            // recovery are included with their recovery fields left as mapped.
            return vendasPerdidas;
        }
    }
}
