/*
 * Reads and writes the part-request lines stored in OFI_PECA_SOLICITADA, each identified by
 * EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO and NRO_LANCAMENTO. Two list queries join each line
 * with stock-item data, and one also joins request-header data: one lists the lines of a single
 * request, the other filters across requests by quote, service type and status. The write methods
 * take the same key, either from an OfiPecaSolicitadaModel whose property names must match the
 * :Name placeholders or from loose arguments, and run through DbContext inside the caller's
 * transaction when one is passed. Some queries bind every value as a parameter, while the quote
 * and discount queries write their filters straight into the SQL text.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;

namespace MelveLin.Oficina.Modulo;

public partial class OfiPecaSolicitadaModulo : BaseModulo
{
    /// <summary>
    /// Lists every line of one request with stock-item data and the mechanic from the matching
    /// OFI_PECA_OS row. All joins are left joins, so a line with no stock item, no OS row or no
    /// mechanic still returns, with those columns null. A line linked to several OS rows appears
    /// once per distinct combination, because DISTINCT only drops rows that are identical in every
    /// column. Rows come out ordered by NRO_LANCAMENTO.
    /// </summary>
    public List<OfiPecaSolicitadaAtendimentoModel> ObterOfiPecaSolicitadaPorSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction dbTransaction = null)
    {
        // SITUACAO is mapped to a label in SQL (1 Solicitada, 2 Orçada, 3 Sem Estoque, 4 Pedido, 5
        // Terceiros, 9 Alocada); any other value gives an empty DesSituacao. ItemRecon takes the
        // value stored on the line and uses the stock item's value only when the line's value is
        // null.
        var sql = 
                  @"   Select distinct OPS.NRO_LANCAMENTO as NroLancamento,
                                            OPS.KIT as Kit,
                                            OPS.ITEM_ESTOQUE as ItemEstoque,
                                            OPS.QUANTIDADE as Quantidade,
                                            OPS.VAL_UNITARIO as ValUnitario,
                                            PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                            OPS.ITEM_ESTOQUE_PUB_PAF as ItemEstoquePubPaf,
                                            PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
                                            OPS.SITUACAO as Situacao,
                                            case OPS.SITUACAO
                                              when 1 then
                                               'Solicitada'
                                              when 2 then
                                               'Orçada'
                                              when 3 then
                                               'Sem Estoque'
                                              when 4 then
                                               'Pedido'
                                              when 5 then
                                               'Terceiros'
                                              when 9 then
                                               'Alocada'
                                              else
                                               ''
                                            end as DesSituacao,
                                            OPS.QTD_ALOCADA as QtdAlocada,
                                            OPS.VAL_DESCONTO as ValDesconto,
                                            OPS.PER_DESCONTO as PerDesconto,
                                            OPS.TIPO_DESCONTO as TipoDesconto,
                                            OPS.DTA_SOLICITACAO as DtaSolicitacao,
                                            OPS.INDTOT as IndTot,
                                            PIE.POSICAO_FISCAL as PosicaoFiscal,
                                            PIE.PCT_PIS_IMPORTA as PctPisImporta,
                                            PIE.PRECO_PUBLICO_ATUAL as PrecoPublicoAtual,
                                            PIE.IPI_VENDA as IpiVenda,
                                            PIE.ALIQUOTA_IPI as AliquotaIpi,
                                            PIE.GRUPO_DESCONTO as GrupoDesconto,
                                            MEC.MECANICO as CodMecanico,
                                            MEC.NOME as NomeMecanico,
                                            COALESCE(OPS.ITEM_RECON, PIE.ITEM_RECON) as ItemRecon,
                                            POS.QUANTIDADE as QtdPecaOs
                              from OFI_PECA_SOLICITADA OPS
                              left outer join OFI_PECA_OS POS on POS.EMPRESA = OPS.EMPRESA
                                                             and POS.REVENDA = OPS.REVENDA
                                                             and POS.CONTATO = OPS.CONTATO
                                                             and POS.NRO_SOLICITACAO =
                                                                 OPS.NRO_SOLICITACAO
                                                             and POS.NRO_LANCAMENTO_SOL =
                                                                 OPS.NRO_LANCAMENTO
                              left outer join OFI_MECANICO MEC on MEC.EMPRESA = POS.EMPRESA
                                                              and MEC.REVENDA = POS.REVENDA
                                                              and MEC.MECANICO = POS.MECANICO
                              left join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA and
                                                                PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                             where OPS.EMPRESA = :empresa
                               and OPS.REVENDA = :revenda
                               and OPS.CONTATO = :contato
                               and OPS.NRO_SOLICITACAO = :nroSolicitacao
                             order by OPS.NRO_LANCAMENTO ";

        // The anonymous object's property names match the :empresa, :revenda, :contato and
        // :nroSolicitacao placeholders, and values are bound by those names.
        return DbContext.ObterLista<OfiPecaSolicitadaAtendimentoModel>(sql,
                                                                       new{empresa,
                                                                           revenda,
                                                                           contato,
                                                                           nroSolicitacao},
                                                                       dbTransaction);
    }
            
    /// <summary>
    /// Reads the APROVACAO column of one line, located by the full five-part key. The nullable
    /// return type lets a null column value come back as null instead of zero.
    /// </summary>
    public long? ObterAprovacaoOfiPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamentoSol, IDbTransaction dbTransaction = null)
    {
        var sql = @" SELECT OPS.APROVACAO
						     FROM OFI_PECA_SOLICITADA OPS
						    WHERE OPS.EMPRESA = :empresa
					          AND OPS.REVENDA = :revenda
							  AND OPS.CONTATO = :contato
                              AND OPS.NRO_SOLICITACAO = :nroSolicitacao
                              AND OPS.NRO_LANCAMENTO = :nroLancamentoSol ";

        return DbContext.ExecuteScalar<long?>(sql,
                                              new
                                              {
                                                  empresa,
                                                  revenda,
                                                  contato,
                                                  nroSolicitacao,
                                                  nroLancamentoSol
                                              },
                                              dbTransaction);
    }

    /// <summary>
    /// Lists part lines for a contact, with request-header and stock-item data, filtered by quote
    /// number, service type, request and line as given. Filters are appended as SQL text to
    /// complemento, so each null argument leaves its condition out entirely.
    /// </summary>
    public List<PecasOrcamentoModel> ObterOfiPecaSolicitadaPorOrcamento(int empresa,
                                                                        int revenda,
                                                                        long contato,
                                                                        int? nroOrcamento,
                                                                        TipoServicoOficinaEnum? tipoServico,
                                                                        int? nroSolicitacao = null,
                                                                        int? nroLancamento = null,
                                                                        IDbTransaction dbTransaction = null,
                                                                        bool usaMelveLinOrcamento = false)
    {
        // Traced example: nroOrcamento 15, usaMelveLinOrcamento true and tipoServico set give "
        // AND OS.NRO_ORCAMENTO = 15 and OS.SITUACAO <> 8 AND OS.TIPO_SERVICO_OS =
        // '<description>'". With nroOrcamento null and no other filters set, complemento stays
        // empty and the query returns every line of the contact.
        string complemento = string.Empty;
        if (nroOrcamento != null)
        {
            // The number is written into the SQL text instead of being bound, so only the three
            // key values in the final call are parameters.
            complemento = $" AND OS.NRO_ORCAMENTO = {nroOrcamento}";
            // Only a positive quote number together with usaMelveLinOrcamento excludes requests with
            // SITUACAO 8. A quote number of 0 still filters on NRO_ORCAMENTO = 0 and keeps every
            // SITUACAO.
            if (nroOrcamento > 0 && usaMelveLinOrcamento)
            {
                complemento += " and OS.SITUACAO <> 8 ";
            }
        }
        else if (usaMelveLinOrcamento)
        {
            // Without a quote number, usaMelveLinOrcamento restricts the list to requests whose SITUACAO is
            // 1.
            complemento = " AND OS.SITUACAO = 1";
        }

        // The service type is compared with the text that ObterDescricao returns for the enum
        // value, so that text must match what OFI_SOLICITACAO.TIPO_SERVICO_OS stores.
        if (tipoServico != null)
        {
            complemento += " AND OS.TIPO_SERVICO_OS = '" + ((TipoServicoOficinaEnum)tipoServico).ObterDescricao() + "'";
        }
           
        // With a service type but no quote number, only requests not yet tied to a quote remain.
        // With usaMelveLinOrcamento this also requires SITUACAO 1.
        if (nroOrcamento == null && tipoServico != null){
            complemento += " AND OS.NRO_ORCAMENTO is null";
        }
        // nroSolicitacao and nroLancamento narrow the result to one request, or to a single line
        // of it, on top of the other filters.
        if (nroSolicitacao != null)
        {
            complemento += $" AND OPS.NRO_SOLICITACAO = {nroSolicitacao}";
        }
           
        if (nroLancamento != null)
        {
            complemento += $" AND OPS.NRO_LANCAMENTO = {nroLancamento}";
        }
           
        // Both joins are inner joins, so a line whose request header or stock item is missing is
        // dropped, unlike the single-request query above. Here SITUACAO 5 has no label and gets an
        // empty SituacaoDescricao. APROVADO is the constant 'S' on every row. The SELECT lists
        // PIE.ACRESCIMO_DESCONTO twice and leaves PIE.IPI_VENDA without an alias.
        string sql = @"SELECT	OPS.EMPRESA Empresa,
									OPS.REVENDA Revenda,
									OPS.CONTATO Contato,
									OPS.NRO_SOLICITACAO NroSolicitacao,
									OPS.NRO_LANCAMENTO NroLancamento,
									OPS.MOTIVO_CANCELAMENTO MotivoCancelamento,
									OPS.REVENDA_ESTOQUE RevendaEstoque,
									OPS.ROMANEIO Romaneio,
									OPS.SITUACAO Situacao,
									OPS.KIT Kit,
									OPS.ITEM_ESTOQUE ItemEstoque,
									OPS.QUANTIDADE Quantidade,
									OPS.QTD_ALOCADA QtdAlocada,
									OPS.VAL_UNITARIO ValUnitario,
									OPS.VAL_DESCONTO ValDesconto,
									OPS.PER_DESCONTO PerDesconto,
									OPS.VAL_AJUSTADO ValAjustado,
									OPS.TIPO_DESCONTO TipoDesconto,
									OPS.DTA_SOLICITACAO DtaSolicitacao,
									OPS.ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
									OPS.ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
									OPS.TIPO_PEDIDO_RENAULT TipoPedidoRenault,
									OPS.NRO_OS_RENAULT NroOsRenault,
									OPS.SEM_ESTOQUE SemEstoque,
									OPS.COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
									OPS.OIID_ILS OiidIls,
									OPS.PECA_FABRICA PecaFabrica,
									OPS.ATUALIZAR_PRECO AtualizarPreco,
									OPS.ITEM_RECON ItemRecon,
									OPS.APROVACAO Aprovacao,
									OPS.INDTOT IndTot ,	PIE.ITEM_ESTOQUE_PUB ItemEstoquePublico,
			OS.TIPO_SERVICO_OS TipoServicoSolicitacao,
			PIE.DES_ITEM_ESTOQUE Descricao,
			PIE.ALIQUOTA_IPI AliquotaIpi,	
			PIE.IPI_VENDA,
			PIE.GRUPO_DESCONTO GrupoDesconto,
			PIE.ACRESCIMO_DESCONTO,
			PIE.PCT_PIS_IMPORTA as PctPisImporta,
			PIE.ACRESCIMO_DESCONTO,
			CASE 
				WHEN OPS.SITUACAO = 1 THEN 'Sol.'
				WHEN OPS.SITUACAO = 2 THEN 'Orc.'
				WHEN OPS.SITUACAO = 3 THEN 'S/Est.'
				WHEN OPS.SITUACAO = 4 THEN 'Ped.'
				WHEN OPS.SITUACAO = 9 THEN 'Aloc.'
				ELSE ''
			END SituacaoDescricao,
			'S' APROVADO
		FROM OFI_PECA_SOLICITADA OPS 
			INNER JOIN OFI_SOLICITACAO OS ON
				(OPS.EMPRESA = OS.EMPRESA 
					AND OPS.REVENDA = OS.REVENDA 
					AND OPS.CONTATO = OS.CONTATO 
					AND OPS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)	
			INNER JOIN PEC_ITEM_ESTOQUE PIE ON
				(OPS.EMPRESA = PIE.EMPRESA AND OPS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
		WHERE OPS.EMPRESA = :empresa
			AND OPS.REVENDA = :revenda
			AND OPS.CONTATO = :contato
			" + complemento + @"
		ORDER BY OPS.EMPRESA, OPS.REVENDA, OPS.CONTATO, OPS.NRO_SOLICITACAO, OPS.NRO_LANCAMENTO";
        
        
            
        // Only empresa, revenda and contato are bound as parameters; every other filter is already
        // in the SQL text.
        return DbContext.ObterLista<PecasOrcamentoModel>(sql,
                                                         new{empresa,
                                                             revenda,
                                                             contato},
                                                         dbTransaction);
    }
            
    /// <summary>
    /// Inserts one line using the values of registro's properties, bound by placeholder name.
    /// NRO_LANCAMENTO comes from the model and is not generated here, so the caller must supply a
    /// line number that is unused for that request.
    /// </summary>
    public void InserirOfiPecaSolicitada(OfiPecaSolicitadaModel registro, IDbTransaction dbTransaction = null)
    {
        var sql = @"INSERT INTO OFI_PECA_SOLICITADA 
								   (EMPRESA,
					                REVENDA,
					                CONTATO,
					                NRO_SOLICITACAO,
					                NRO_LANCAMENTO,
					                MOTIVO_CANCELAMENTO,
					                REVENDA_ESTOQUE,
					                ROMANEIO,
					                SITUACAO,
					                KIT,
					                ITEM_ESTOQUE,
					                QUANTIDADE,
					                QTD_ALOCADA,
					                VAL_UNITARIO,
					                VAL_DESCONTO,
					                PER_DESCONTO,
					                VAL_AJUSTADO,
					                TIPO_DESCONTO,
					                DTA_SOLICITACAO,
					                ORDEM_COMPRA_CLIENTE,
					                ITEM_ESTOQUE_PUB_PAF,
					                TIPO_PEDIDO_RENAULT,
					                NRO_OS_RENAULT,
					                SEM_ESTOQUE,
					                COD_ITEM_PEDIDO_COMPRA,
					                OIID_ILS,
					                PECA_FABRICA,
					                ATUALIZAR_PRECO,
					                ITEM_RECON,
									MECANICO,
									DESCRICAO,
                                    APROVACAO) 
							        VALUES 
								   (:Empresa,
									:Revenda,
									:Contato,
									:NroSolicitacao,
									:NroLancamento,
									:MotivoCancelamento,
									:RevendaEstoque,
									:Romaneio,
									:Situacao,
									:Kit,
									:ItemEstoque,
									:Quantidade,
									:QtdAlocada,
									:ValUnitario,
									:ValDesconto,
									:PerDesconto,
									:ValAjustado,
									:TipoDesconto,
									:DtaSolicitacao,
									:OrdemCompraCliente,
									:ItemEstoquePubPaf,
									:TipoPedidoRenault,
									:NroOSRenault,
									:SemEstoque,
									:ColdItemPedidoCompra,
									:OIID_ILS,
									:PecaFabrica,
									:AtualizarPreco,
									:ItemRecon,
									:Mecanico,
									:Descricao,
                                    :Aprovacao)";
        // Runs inside dbTransaction when one is given, so a rollback of that transaction also
        // undoes the insert.
        DbContext.Execute(sql, registro, dbTransaction);
    }
            
    /// <summary>
    /// Overwrites every non-key column of the line identified by the five key properties. The
    /// caller should pass a fully loaded model, because any property left at its default is written
    /// over the stored value. If no row matches the key, no row is changed.
    /// </summary>
    public void AlteraOfiPecaSolicitada(OfiPecaSolicitadaModel registro, IDbTransaction dbTransaction = null)
    {
        var sql = @"UPDATE OFI_PECA_SOLICITADA 
						   SET MOTIVO_CANCELAMENTO = :MotivoCancelamento,
					           REVENDA_ESTOQUE = :RevendaEstoque,
					           ROMANEIO = :Romaneio,
					           SITUACAO = :Situacao,
					           KIT = :Kit,
					           ITEM_ESTOQUE = :ItemEstoque,
					           QUANTIDADE = :Quantidade,
					           QTD_ALOCADA = :QtdAlocada,
					           VAL_UNITARIO = :ValUnitario,
					           VAL_DESCONTO = :ValDesconto,
					           PER_DESCONTO = :PerDesconto,
					           VAL_AJUSTADO = :ValAjustado,
					           TIPO_DESCONTO = :TipoDesconto,
					           DTA_SOLICITACAO = :DtaSolicitacao,
					           ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente,
					           ITEM_ESTOQUE_PUB_PAF = :ItemEstoquePubPaf,
					           TIPO_PEDIDO_RENAULT = :TipoPedidoRenault,
					           NRO_OS_RENAULT = :NroOSRenault,
					           SEM_ESTOQUE = :SemEstoque,
					           COD_ITEM_PEDIDO_COMPRA = :ColdItemPedidoCompra,
					           OIID_ILS = :OIID_ILS,
					           PECA_FABRICA = :PecaFabrica,
					           ATUALIZAR_PRECO = :AtualizarPreco,
					           ITEM_RECON = :ItemRecon,
							   MECANICO = :Mecanico,
							   DESCRICAO = :Descricao,
							   APROVACAO = :Aprovacao
						 WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";
        DbContext.Execute(sql, registro, dbTransaction);
    }

    /// <summary>
    /// Sets only QUANTIDADE of one line and leaves QTD_ALOCADA, prices and SITUACAO unchanged.
    /// </summary>
    public void AtualizaQuantidadeOfiPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao,
        int nroLancamento, double quantidade, IDbTransaction dbTransaction = null)
    {
        var sql = @"UPDATE OFI_PECA_SOLICITADA 
						   SET QUANTIDADE = :quantidade
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";

        DbContext.Execute(sql, new
        {
            empresa, revenda, contato, nroSolicitacao, nroLancamento, quantidade
        }, dbTransaction);
    }

    /// <summary>
    /// Both SET expressions read the row's values from before the update, so QTD_ALOCADA becomes
    /// the amount not yet allocated. Example: QUANTIDADE 5 and QTD_ALOCADA 2 give QTD_ALOCADA 3.
    /// Running it a second time gives 5 - 3 = 2, so it is not idempotent. SITUACAO 2 is the status
    /// both list queries label as quoted.
    /// </summary>
    public void AtualizaQtdAlocada(int empresa, int revenda, long contato, int nroSolicitacao,
        int nroLancamento, IDbTransaction dbTransaction = null)
    {
        var sql = @"UPDATE OFI_PECA_SOLICITADA 
						   SET QTD_ALOCADA = QUANTIDADE - QTD_ALOCADA,
							   SITUACAO = 2
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";

        DbContext.Execute(sql, new
        {
            empresa, revenda, contato, nroSolicitacao, nroLancamento
        }, dbTransaction);
    }

    /// <summary>
    /// Deletes a single line, matched on all five key properties of registro.
    /// </summary>
    public void ExcluiOfiPecaSolicitada(OfiPecaSolicitadaModel registro, IDbTransaction dbTransaction = null)
    {
        var sql = @"DELETE FROM OFI_PECA_SOLICITADA 
						 WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";
        DbContext.Execute(sql, registro, dbTransaction);
    }

    /// <summary>
    /// Deletes every line of the request at once, because NRO_LANCAMENTO is not part of the
    /// condition.
    /// </summary>
    public void ExcluiOfiPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao,
        IDbTransaction dbTransaction = null)
    {
        var sql = @"DELETE FROM OFI_PECA_SOLICITADA 
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao";
        DbContext.Execute(sql, new {empresa, revenda, contato, nroSolicitacao}, dbTransaction);
    }
            
    /// <summary>
    /// Changes only the MECANICO column of one line, taking the key and the new mechanic from
    /// registro.
    /// </summary>
    public void AlteraOfiMecanicoPecaSolicitada(OfiPecaSolicitadaModel registro, IDbTransaction dbTransaction = null)
    {
        var sql = @"UPDATE OFI_PECA_SOLICITADA 
						   SET MECANICO = :Mecanico
						 WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";
        DbContext.Execute(sql, registro, dbTransaction);
    }

    /// <summary>
    /// Passes the line's company, store, stock item and the given quantity to
    /// MovimentaItemModulo.MovimentaItem, with the fixed values "ORCADA" and "OFICINA", no
    /// processing date and the caller's transaction. ItemEstoque.Value throws
    /// InvalidOperationException when the line has no stock item. The sign and meaning of
    /// quantidade are those that MovimentaItem expects.
    /// </summary>
    public void MovimentaItem(OfiPecaSolicitadaModel ofiPecaSolicitada,
                              MovimentaItemModulo movimentaItemModulo,
                              DbTransaction dbTransaction,
                              double quantidade)
    {
        movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa,
                                          ofiPecaSolicitada.Revenda,
                                          ofiPecaSolicitada.ItemEstoque.Value,
                                          "ORCADA",
                                          "OFICINA",
                                          quantidade,
                                          dataProcessamento: null,
                                          transacaoEmUso: dbTransaction);
    }

    /// <summary>
    /// Updates only the three discount columns of one line. It passes no transaction, so the change
    /// runs outside any transaction the caller has open.
    /// </summary>
    public void AlteraValoresDesconto(OfiPecaSolicitadaModel registro)
    {
        var sql = @"Update OFI_PECA_SOLICITADA Set VAL_DESCONTO = :ValDesconto, PER_DESCONTO = :PerDesconto, TIPO_DESCONTO = :TipoDesconto
								   Where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO = :NroLancamento";
        DbContext.Execute(sql, registro);
    }

    /// <summary>
    /// Adds up QUANTIDADE * VAL_UNITARIO over a contact's part lines whose TIPO_DESCONTO is not
    /// 'I', restricted by quote and service type in the same way as the quote list above. The
    /// result is the gross value, before any discount already recorded on the lines.
    /// </summary>
    public decimal ObterTotalPecasParaDesconto(int pEmpresa, int pRevenda, long pContato, int? pNroOrcamento, TipoServicoOficinaEnum? pTipoServico)
    {
        string complemento = string.Empty;
        // Only a positive quote number becomes an exact NRO_ORCAMENTO filter.
        if (pNroOrcamento.GetValueOrDefault(0) > 0)
        {
            complemento = $" AND OS.NRO_ORCAMENTO = {pNroOrcamento}";
        }
           
        if (pTipoServico != null)
        {
            complemento += " AND OS.TIPO_SERVICO_OS = '" + ((TipoServicoOficinaEnum)pTipoServico).ObterDescricao() + "'";
        }
           
        // A null or zero quote number restricts the sum to requests not yet tied to a quote and
        // having SITUACAO 1. A negative number passes neither this test nor the one above, so no
        // quote condition is added and requests of every quote are summed.
        if (pNroOrcamento == null || pNroOrcamento.GetValueOrDefault(0) == 0)
        {
            complemento += " AND OS.NRO_ORCAMENTO is null and OS.SITUACAO = 1";    
        }

        // Company, store and contact are written into the SQL text as well, so the query runs with
        // no bound parameters.
        var sql = $@"Select SUM(OPS.QUANTIDADE * OPS.VAL_UNITARIO)
								   From OFI_PECA_SOLICITADA OPS
									Inner Join OFI_SOLICITACAO OS on
										(OPS.EMPRESA = OS.EMPRESA and OPS.REVENDA = OS.REVENDA and OPS.CONTATO = OS.CONTATO and OPS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
								   Where OPS.EMPRESA = {pEmpresa}
									and OPS.REVENDA = {pRevenda}
									and OPS.CONTATO = {pContato}
									and OPS.TIPO_DESCONTO <> 'I'
									{complemento}";

        return DbContext.ObterScalar<decimal>(sql);
    }
}
