/*
 * Reads and updates single OFI_ATENDIMENTO rows identified by empresa, revenda and contato, and
 * assembles SQL for attendance listings, vehicle history and per-client totals. Most reads and
 * writes go through DbContext with named :placeholders, and many take an optional transaction that
 * is handed straight to DbContext so the statement joins the caller's unit of work. The listing
 * methods build SQL text in pieces: a select list, a from part and a where part are concatenated,
 * and the where part is shared so that a listing and its totals cover the same rows. The paged
 * searches first fix the request's ordering and then pass the composed text and the request to
 * SQLPaginacao.SQLPaginationExecute.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Fills the kit DTO by running two separate lookups with the same keys, kit and
        /// transaction. Parts are loaded first and services second, and neither result is filtered
        /// or merged here.
        /// </summary>
        public ManutencaoAtendimentoKitDados ObterManutencaoAtendimentoKitDados(int Empresa, int Revenda, long Contato, int NroSolicitacao, int CodigoOrigem, int Kit, System.Data.Common.DbTransaction Transaction = null)
        {
            var Dados = new ManutencaoAtendimentoKitDados();
            Dados.Pecas = this.ObterManutencaoAtendimentoKitPecas(Empresa, Revenda, Contato, NroSolicitacao, CodigoOrigem, Kit, Transaction);
            Dados.Servicos = this.ObterManutencaoAtendimentoKitServicos(Empresa, Revenda, Contato, NroSolicitacao, CodigoOrigem, Kit, Transaction);
            return Dados;
        }
        /// <summary>
        /// Atualiza o cliente de emissão de nota fiscal
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="contato">Contato do orçamento</param>
        /// <param name="cliente">Código da cliente</param>
        public void AtualizaClienteAtendimento(int empresa, int revenda, long contato, int cliente)
        {
            // The single cliente value is written to four columns: the invoice-issuing client, the
            // billing client and their _S counterparts. All four therefore always change together.
            // No transaction is passed, so this update does not take part in any transaction the
            // caller has open.
            string sql = @"update OFI_ATENDIMENTO
                           set CLIENTE_EMISSAO_NF = :cliente,
                               CLIENTE_FATURAMENTO = :cliente,
                               CLIENTE_EMISSAO_NF_S = :cliente,
                               CLIENTE_FATURAMENTO_S = :cliente
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";
            // The property names of the anonymous object match the :cliente, :empresa, :revenda
            // and :contato placeholders, so their order here does not matter.
            this.DbContext.Execute(sql, new { empresa, revenda, contato, cliente });
        }

        /// <summary>
        /// Atualiza o vendedor de um atendimento
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="contato">Contato do orçamento</param>
        /// <param name="vendedor">Código do vendedor</param>
        public void AtualizaVendedorAtendimento(int empresa, int revenda, long contato, int vendedor, System.Data.IDbTransaction transaction = null)
        {
            // Only VENDEDOR changes. If the key matches no row, nothing is updated and no error is
            // raised at this level.
            string sql = @"UPDATE OFI_ATENDIMENTO SET VENDEDOR = :vendedor WHERE EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";
            this.DbContext.Execute(sql, new { vendedor, empresa, revenda, contato }, transaction);
        }
        /// <summary>
        /// Atualiza o tipo de transação externa de um atendimento
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="contato">Contato do orçamento</param>
        public void AtualizaTipoTransacaoExt(int empresa, int revenda, long contato, string tipoTransacaoExt)
        {
            // The new value is written as given. As with the client update, no transaction
            // argument is available.
            string sql = @"update OFI_ATENDIMENTO
                           set TIPO_TRANSACAO_EXT = :tipoTransacaoExt
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato ";

            this.DbContext.Execute(sql, new { empresa, revenda, contato, tipoTransacaoExt });
        }
        /// <summary>
        /// Altera a flag SIM no campo REVISAR_ENTREGA do OFI_ATENDIMENTO
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="contato">Contato do orçamento</param>
        public void AtualizaRevisarEntregaSim(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // The contato argument is the origin contact, not the row to update. For each
            // OFI_ATENDIMENTO row with AGENDAMENTO_ENTREGA = 'S', the subquery looks in
            // CAC_CONTATO for that row's own key under the given empresa and revenda with
            // CONTATO_ORIGEM = :contato. When such a contact exists, min(CONTATO) equals the row's
            // CONTATO and REVISAR_ENTREGA becomes 'S'. Otherwise the subquery yields null, the
            // comparison is not true, and the row is left as it is.
            this.DbContext.Execute(@"update OFI_ATENDIMENTO
                                    set REVISAR_ENTREGA = 'S'
                                  where AGENDAMENTO_ENTREGA = 'S'
                                    and CONTATO = (select min(CONTATO)
                                                     from CAC_CONTATO
                                                    where EMPRESA = OFI_ATENDIMENTO.EMPRESA
                                                      and REVENDA = OFI_ATENDIMENTO.REVENDA
                                                      and CONTATO = OFI_ATENDIMENTO.CONTATO
                                                      and EMPRESA = :empresa
                                                      and REVENDA = :revenda
                                                      and CONTATO_ORIGEM = :contato) ",
                                     new { empresa, revenda, contato },
                                     transaction);
        }
        /// <summary>
        /// Altera a situação do atendimento para cancelado
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="contato">Contato</param>
        /// <param name="transaction">Id da transação do banco de dados</param>
        /// <param name="index">Update executado</param>
        public void CancelarAtendimento(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null, int index = 1)
        {
            // index chooses which cancellation statement runs. Both statements set SITUACAO to 8,
            // the same code the client totals count as Cancelados. Variant 1 also sets
            // SITUACAO_AGENDAMENTO to 'E'; variant 2 instead clears QTD_TEMPOS and leaves the
            // scheduling state untouched.
            string sql = string.Empty;

            if (index == 1)
            {
                sql = @"UPDATE OFI_ATENDIMENTO set SITUACAO  = 8, SITUACAO_AGENDAMENTO = 'E' WHERE EMPRESA = :empresa  AND REVENDA = :revenda  AND CONTATO = :contato ";
            }
            else if (index == 2)
            {
                sql = @"UPDATE OFI_ATENDIMENTO 
                              SET SITUACAO  = 8, 
                                  QTD_TEMPOS = null
                            WHERE EMPRESA = :empresa 
                              AND REVENDA = :revenda 
                              AND CONTATO = :contato";
            }

            this.DbContext.Execute(sql, new { empresa, revenda, contato }, transaction);
        }
        /// <summary>
        /// Obter o status do atendimento
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public int? ObterSituacaoDoAtendimento(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // The returned code is derived, not read raw. A service order whose SERVICO_EXTERNO is
            // 8 turns the result into 7. Otherwise SITUACAO 0 with a joined budget turns it into
            // 6, and any other case returns OA.SITUACAO itself. Example: SITUACAO 0, no
            // SERVICO_EXTERNO, budget 123 referenced by an OFI_SOLICITACAO of the same empresa and
            // revenda, gives 6. The left joins keep attendances that have no order or budget, and
            // a budget only counts when such a solicitation row exists.
            string sql = @"SELECT (case when coalesce(OOS.SERVICO_EXTERNO, 0) = 8
                                        then 7
                                    WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL
                                        then 6
                                    else OA.SITUACAO end) SITUACAO
                            FROM OFI_ATENDIMENTO OA
                                LEFT JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OA.EMPRESA 
                                                     AND OOS.REVENDA = OA.REVENDA 
                                                     AND OOS.CONTATO = OA.CONTATO)
                                LEFT JOIN OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA 
                                                                AND OA.REVENDA = OO.REVENDA 
                                                                AND OA.CONTATO = OO.CONTATO
					                                            AND EXISTS (SELECT 1 FROM OFI_SOLICITACAO OS 
						                                                        WHERE OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO
						                                                        AND OS.EMPRESA = OA.EMPRESA
						                                                        AND OS.REVENDA = OA.REVENDA))
                                   WHERE OA.EMPRESA = :empresa 
                                     AND OA.REVENDA = :revenda 
                                     AND OA.CONTATO = :contato";
            return this.DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Retorna placa, chassi, politica_preco de um atendimento
        /// </summary>
        public AtendimentoChassiPoliticaPrecoResult ObterAtendimentoChassiPoliticaPreco(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // The column aliases Placa, Chassi and PoliticaPreco line up with the property names
            // of the result type the row is read into.
            string sql = @"SELECT  PLACA Placa,  CHASSI Chassi,  POLITICA_PRECO PoliticaPreco FROM OFI_ATENDIMENTO 
                               WHERE EMPRESA = :empresa 
                                 AND REVENDA = :revenda 
                                 AND CONTATO = :contato ";

            return this.DbContext.Obter<AtendimentoChassiPoliticaPrecoResult>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Atualiza a próxima solicitação na tabela OFI_ATENDIMENTO
        /// </summary>
        /// <param name="empresa">Código da Empresa</param>
        /// <param name="revenda">Código da Revenda</param>
        /// <param name="contato">Contato do Atendimento</param>
        /// <param name="brirazoSolicitacao">Próxima Solicitação</param>
        /// <param name="transaction">Transação</param>
        public void AtualizaBrirazoSolicitacao(int empresa, int revenda, long contato, int brirazoSolicitacao, System.Data.IDbTransaction transaction = null)
        {
            // Writes an absolute value into BRIRAZO_SOLICITACAO, where the overload below adds one
            // to the stored value. This is the only call in this code that passes the two extra
            // flags, true and false, to Execute.
            string sql = @"
                            UPDATE OFI_ATENDIMENTO
                            SET BRIRAZO_SOLICITACAO = :brirazoSolicitacao
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND CONTATO = :contato
                            ";

            this.DbContext.Execute(sql, new { empresa, revenda, contato, brirazoSolicitacao }, transaction, true, false);
        }

        /// <summary>
        /// Atualiza a próxima solicitação na tabela OFI_ATENDIMENTO
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="transaction"></param>
        public void AtualizaBrirazoSolicitacao(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // The increment happens inside the UPDATE, so no separate read is needed between
            // reading and writing the counter. A null BRIRAZO_SOLICITACAO stays null, since null +
            // 1 is null in SQL.
            string sql = @"
                            UPDATE OFI_ATENDIMENTO
                            SET BRIRAZO_SOLICITACAO = BRIRAZO_SOLICITACAO + 1
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND CONTATO = :contato
                            ";

            this.DbContext.Execute(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Monta a consulta de seleção de registro de Atendimento
        /// </summary>
        /// <returns></returns>
        public string MontaConsultaSelRegistroOfiAtendimento()
        {

            // Returns query text only, with :Empresa, :Revenda and :Chassi left as placeholders
            // and the columns aliased NroOs and DtaEmissao. SelRegistroOfiAtendimentoPaginado
            // passes this text on to the pagination executor together with the request that
            // carries the values. The inner join keeps only attendances that have a service order.
            var sql = @"select OOS.NRO_OS NroOs, OOS.DTA_EMISSAO DtaEmissao
                      from OFI_ATENDIMENTO OAT
                     inner join OFI_ORDEM_SERVICO OOS on(OOS.EMPRESA = OAT.EMPRESA and 
                                                         OOS.REVENDA = OAT.REVENDA and 
                                                         OOS.CONTATO = OAT.CONTATO) 
                      where OOS.EMPRESA = :Empresa
                            and OOS.REVENDA = :Revenda
                            and OAT.CHASSI  = :Chassi ";

            return sql;
        }

        /// <summary>
        /// Realiza a seleção de registro de Atendimento
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="fMultiplaEscolha"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroOfiAtendimento(SelRegistroOfiAtendimento pFiltro, bool fMultiplaEscolha = false)
        {
            // Unlike the paged query, the filter values are written into the text directly. Inside
            // the Chassi literal, each single quote is doubled so that it stays part of the
            // string. A null Chassi becomes '' through ?. and null interpolation, so it matches
            // only rows with an empty chassi.
            var sql = $@"select OOS.NRO_OS, OOS.DTA_EMISSAO 
                      from OFI_ATENDIMENTO OAT
                     inner join OFI_ORDEM_SERVICO OOS on(OOS.EMPRESA = OAT.EMPRESA and 
                                                         OOS.REVENDA = OAT.REVENDA and 
                                                         OOS.CONTATO = OAT.CONTATO) 
                      where OOS.EMPRESA = {pFiltro.Empresa}
                            and OOS.REVENDA = {pFiltro.Revenda}
                            and OAT.CHASSI  = '{pFiltro.Chassi?.Replace("'", "''")}' ";

            // The caption, column headings and key column name are display text. fCommandText
            // carries the query built above, and fMultiplaEscolha and fSelecionados pass on the
            // caller's selection mode and any earlier selection.
            SelRegistro F = new SelRegistro()
            {
                fCaption = "Seleção de O.S",
                fChaveTipoString = false,
                fCampoChave = "Número O.S",
                fCampoDescricao = "",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new[] { "Número O.S", "Data de Abertura" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // execute() is called before returning, so the caller receives the object after it has
            // run with this configuration.
            F.execute();

            return F;
        }

        /// <summary>
        /// Seleção dos Atendimentos
        /// </summary>
        /// <param name="pFiltro">Filtro com parametros para atendimento</param>
        /// <returns>Objeto com resultados e paginação</returns>
        public SQLPaginacaoResultado<SelRegistroOfiAtendimentoFiltroModel> SelRegistroOfiAtendimentoPaginado(SQLPaginacaoRequest<SelRegistroOfiAtendimentoFiltroModel, SelRegistroOfiAtendimento> pFiltro)
        {
            // DadosAdicionais is checked before any SQL is built. A null value stops the call with
            // a plain Exception.
            if (pFiltro.DadosAdicionais == null)
                throw new Exception("Dados adicionais não podem ser nulo.");

            // SQL dos Atendimentos
            var sql = MontaConsultaSelRegistroOfiAtendimento();

            // Regra para ordenação
            if (string.IsNullOrWhiteSpace(pFiltro.Ordenar?.Coluna))
                pFiltro.Ordenar = new SQLPaginacaoRequestOrdenar() { Coluna = " OOS.NRO_OS ", Ordem = " Desc " };

            // When the caller gave no sort column, the default set just above orders by OOS.NRO_OS
            // descending, so the highest order numbers come first. A sort column that is supplied
            // is kept as it is.
            SQLPaginacao executor = new SQLPaginacao();
            // The filter model is also the result type, so rows come back as
            // SelRegistroOfiAtendimentoFiltroModel and are filled from the NroOs and DtaEmissao
            // aliases of the query.
            return executor.SQLPaginationExecute<SelRegistroOfiAtendimentoFiltroModel, SelRegistroOfiAtendimento, SelRegistroOfiAtendimentoFiltroModel>(pFiltro, sql, true, "OOS.NRO_OS", false, null);
        }

        public int ObterClienteEmissaoNotaFiscal(int empresa, int revenda, long contato)
        {
            // Goes through the Conexao singleton instead of DbContext and writes the three numeric
            // keys into the text. It therefore runs outside any DbContext transaction.
            return Conexao.GetInstance().GetScalar<int>($"Select CLIENTE_EMISSAO_NF From OFI_ATENDIMENTO Where EMPRESA = {empresa} and REVENDA = {revenda} and CONTATO = {contato}");
        }

        /// <summary>
        /// Busca o histórico do atendimento no modo oficina
        /// </summary>
        /// <param name="model">filtros do chassi e placa</param>
        /// <returns>BuscaHistoricoVeiculoOficinaResult</returns>
        public BuscaHistoricoVeiculoOficinaResult BuscaHistoricoVeiculoOficina(BuscaHistoricoVeiculoOficinaRequest model)
        {
            // The contact history is always loaded. The solicitation, service and part lists are
            // only assigned when at least one contact is found.
            BuscaHistoricoVeiculoOficinaResult oficina = new BuscaHistoricoVeiculoOficinaResult();

            // Matches the vehicle by chassi or plate, whichever equals the model's Chassi or
            // Placa, and keeps only attendances with ORIGEM 'O', newest contact first. CC.SITUACAO
            // 'F' is shown as 'Fechado', and every other value, null included, as 'Aberto'. NroOS
            // comes from a scalar subquery and is null when the attendance has no service order.
            string sql = @"select A.EMPRESA Empresa, 
                             A.REVENDA Revenda, 
                             A.CONTATO Contato, 
                             CC.NOTA_QUESTIONARIO NotaQuestionario, 
                             CC.DTA_CONTATO DtaContato, 
                             A.DTA_AGENDAMENTO DtaAgendamento, 
                             case CC.SITUACAO 
                               when 'F' then 'Fechado'
                               else 'Aberto' end Situacao, 
                             A.SITUACAO_AGENDAMENTO SituacaoAgendamento, 
                             A.CHASSI Chassi, 
                             A.PLACA Placa, 
                             (select B.NRO_OS 
                                from OFI_ORDEM_SERVICO B 
                               where B.EMPRESA = A.EMPRESA 
                                 and B.REVENDA = A.REVENDA 
                                 and B.CONTATO = A.CONTATO) NroOS 
                        from OFI_ATENDIMENTO A, CAC_CONTATO CC 
                       where CC.EMPRESA = A.EMPRESA 
                         and CC.REVENDA = A.REVENDA 
                         and CC.CONTATO = A.CONTATO 
                         and ((A.CHASSI = :Chassi) or (A.PLACA = :Placa)) 
                         and A.ORIGEM = 'O'
                       order by CC.DTA_CONTATO desc ";

            // The whole request model is passed as the parameter object, so its Chassi and Placa
            // properties supply :Chassi and :Placa.
            oficina.HistoricoContato = this.DbContext.ObterLista<HistoricoContatoVeiculo>(sql, model);

            // When no contact matches, the three follow-up queries are skipped. Solicitacoes,
            // Servicos and Pecas then keep whatever the result object was constructed with.
            if (oficina.HistoricoContato.Any())
            {
                // The inner joins link each solicitation to the number of its service order
                // through the shared attendance key. Attendances without a service order therefore
                // contribute no solicitation rows.
                sql = @"SELECT 
          	          SOL.EMPRESA Empresa, 
          	          SOL.REVENDA Revenda, 
          	          SOL.CONTATO Contato, 
          	          SOL.NRO_SOLICITACAO  NroSolicitacao, 
          	          SOL.DES_SOLICITACAO DesSolicitacao, 
          	          OS.NRO_OS NroOS, 
                         OS.OBSERVACAO Observacao
                        FROM OFI_ORDEM_SERVICO OS 
                       INNER JOIN OFI_SOLICITACAO SOL ON SOL.EMPRESA = OS.EMPRESA 
                                                     AND SOL.REVENDA = OS.REVENDA 
                                                     AND SOL.CONTATO = OS.CONTATO 
                       INNER JOIN OFI_ATENDIMENTO A ON A.EMPRESA = OS.EMPRESA 
               							  AND A.REVENDA = OS.REVENDA 
               							  AND A.CONTATO = OS.CONTATO 
                      WHERE ((A.CHASSI = :Chassi) or (A.PLACA = :Placa)) ";

                oficina.Solicitacoes = this.DbContext.ObterLista<HistoricoSolicitacoesVeiculo>(sql, model);

                // The service description comes from OFI_SERVICO_OS, and MAODEOBRA comes from the
                // OFI_SERVICO catalogue row joined by empresa and service code. Each row carries
                // NroOS so it can be linked back to its order.
                sql = @"SELECT SO.NRO_OS NroOS, 
                	  	SERV.MAODEOBRA Maodeobra, 
                		    SO.DESCRICAO Descricao, 
                		    SO.EMPRESA Empresa, 
                		    SO.REVENDA Revenda
                  FROM OFI_SERVICO_OS SO 
                 INNER JOIN OFI_SERVICO SERV ON SERV.EMPRESA = SO.EMPRESA 
                                              AND SERV.SERVICO = SO.SERVICO 
                 INNER JOIN OFI_ATENDIMENTO A ON A.EMPRESA = SO.EMPRESA 
                 			AND A.REVENDA = SO.REVENDA 
                 			AND A.CONTATO = SO.CONTATO 
                WHERE ((A.CHASSI = :Chassi) or (A.PLACA = :Placa)) ";

                oficina.Servicos = this.DbContext.ObterLista<HistoricoServicosVeiculo>(sql, model);

                // Each part on an order is joined to PEC_ITEM_ESTOQUE by empresa and internal item
                // code to obtain the public item code and its description.
                sql = @"SELECT PO.NRO_OS NroOS, 
                	  	 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                		     PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
                		     PO.EMPRESA Empresa, 
                		     PO.REVENDA Revenda
                   FROM OFI_PECA_OS PO 
                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON PIE.EMPRESA = PO.EMPRESA 
                   							  AND PIE.ITEM_ESTOQUE = PO.ITEM_ESTOQUE 
                  INNER JOIN OFI_ATENDIMENTO A ON A.EMPRESA = PO.EMPRESA 
                 			AND A.REVENDA = PO.REVENDA 
                 			AND A.CONTATO = PO.CONTATO 
                WHERE ((A.CHASSI = :Chassi) or (A.PLACA = :Placa)) ";

                oficina.Pecas = this.DbContext.ObterLista<HistoricoPecasVeiculo>(sql, model);
            }

            return oficina;
        }


        /// <summary>
        /// Obtém a chassi do Atendimento
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pContato"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string ObterChassi(int pEmpresa, int pRevenda, long pContato, System.Data.IDbTransaction transaction = null)
        {
            // The pXxx arguments are renamed to Empresa, Revenda and Contato so they match the
            // placeholders. The stored CHASSI is returned as a string.
            return this.DbContext.ObterScalar<string>(@"Select CHASSI From OFI_ATENDIMENTO 
                                                    Where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato", new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction);
        }

        /// <summary>
        /// Busca os atendimento do cliente passado para o controle de vendas
        /// </summary>
        /// <param name="request">Parametros de filtro da busca</param>
        public SQLPaginacaoResultado<ProcurarAtendimentoResult> RetornarClienteAtendimentoEmAndamento(SQLPaginacaoRequest<AtendimentoAutoshopRequestFiltroModel, ProcurarAtendimentoAutoshopRequest> request)
        {
            // For televendas, any dates the caller sent are overwritten in DadosAdicionais with a
            // window running from 30 days ago to today. PrimeiraHora and UltimaHora are applied to
            // the start and end of that window. Example: a call on the 31st of a month sets the
            // start to the 1st of the same month.
            if (request.DadosAdicionais.TeleVendas.GetValueOrDefault())
            {
                request.DadosAdicionais.DataAgendamentoInicial = DateTime.Now.AddDays(-30).PrimeiraHora();
                request.DadosAdicionais.DataAgendamentoFinal = DateTime.Now.UltimaHora();
            }

            // A TeleVendas value of null counts as false, both when choosing the select list here
            // and when building the filters below.
            string camposSelect = RetornarSqlConsultaProcurarAtendimento(request.DadosAdicionais.TeleVendas.GetValueOrDefault());

            // The filters are built from a new ProcurarAtendimentoRequest that copies six fields
            // from DadosAdicionais. This includes the date window that may have just been
            // replaced.
            camposSelect +=
                RetornarFiltrosConsultaProcurarAtendimento(
                    new ProcurarAtendimentoRequest
                    {
                        Empresa = request.DadosAdicionais.Empresa,
                        Revenda = request.DadosAdicionais.Revenda,
                        Cliente = request.DadosAdicionais.Cliente,
                        DataInicio = request.DadosAdicionais.DataAgendamentoInicial,
                        DataFim = request.DadosAdicionais.DataAgendamentoFinal,
                        Origem = request.DadosAdicionais.Origem,
                    }, 
                    request.DadosAdicionais.TeleVendas.GetValueOrDefault());

            // This fixed list restricts the search to attendances still in progress. It leaves out
            // 8, the code CancelarAtendimento writes, and 9, which the totals count as NfEmitidas.
            string situacaoStr = "1,5, 6, 2, 4";

            camposSelect += FiltroSituacoes(situacaoStr, true);
            // Any ordering the caller sent is replaced, so results always come newest contact
            // first.
            request.Ordenar = new SQLPaginacaoRequestOrdenar
            {
                Coluna = CcDtaContato,
                Ordem = " DESC "
            };

            SQLPaginacao executor = new SQLPaginacao();

            // CcDtaContato is passed to the executor both as the sort column set above and as a
            // separate argument, where the history search passes "OA.CONTATO" instead.
            return executor.SQLPaginationExecute<AtendimentoAutoshopRequestFiltroModel, ProcurarAtendimentoAutoshopRequest, ProcurarAtendimentoResult>(request, camposSelect, true, CcDtaContato, false, null);
        }

        /// <summary>
        /// Busca os atendimentos para o historico do cliente passado
        /// </summary>
        /// <param name="request">Parametros de filtro da busca</param>
        public SQLPaginacaoResultado<ProcurarAtendimentoResult> RetornarClienteAtendimentoHistorico(SQLPaginacaoRequest<AtendimentoAutoshopRequestFiltroModel, FiltroAtendimentoAutoshopRequest> request)
        {
            // Unlike the in-progress search, no date window is imposed and no situation filter is
            // added. DadosAdicionais is handed directly to the filter builder.
            string camposSelect = RetornarSqlConsultaProcurarAtendimento(request.DadosAdicionais.TeleVendas.GetValueOrDefault());

            camposSelect += RetornarFiltrosConsultaProcurarAtendimento(request.DadosAdicionais, request.DadosAdicionais.TeleVendas.GetValueOrDefault());

            request.Ordenar = new SQLPaginacaoRequestOrdenar
            {
                Coluna = CcDtaContato,
                Ordem = " DESC "
            };

            SQLPaginacao executor = new SQLPaginacao();

            // The ordering is fixed to contact date descending, as in the in-progress search, but
            // "OA.CONTATO" is the column passed to the executor.
            return executor.SQLPaginationExecute<AtendimentoAutoshopRequestFiltroModel, FiltroAtendimentoAutoshopRequest, ProcurarAtendimentoResult>(request, camposSelect, true, "OA.CONTATO", false, null);
        }

        /// <summary>
        /// Lista todos os atendimento do cliente
        /// </summary>
        public string SqlAtendimentosClienteAutoshop(TelAtendimentoAnaliseModel request)
        {
            // The listing text is put together as select list, then from part, then where part.
            // The where builder validates the request and changes it, so the request must be
            // complete before this call.
            return SqlAtendimentosClienteAutoshopSelectCamposFrom() + SqlAtendimentosClienteAutoshopWhereSelect(request);
        }

        /// <summary>
        /// Mostra os campos e from do select da lista de atendimentos do cliente
        /// </summary>
        public string SqlAtendimentosClienteAutoshopSelectCamposFrom()
        {
            return SqlAtendimentosClienteAutoshopCamposSelect() + SqlAtendimentosClienteAutoshopFromSelect();
        }

        /// <summary>
        /// Totalizadores dos atendimentos do cliente
        /// </summary>
        public string SqlTotaisAtendimentosClienteAutoshop(TelAtendimentoAnaliseModel request)
        {
            // Uses the same where builder as the listing, but an aggregate select list and a from
            // part extended with payment counts. The totals and the listing therefore cover the
            // same attendances.
            return SqlTotaisAtendimentosClienteAutoshopCamposSelect() + SqlTotaisAtendimentosClienteAutoshopFromSelect() + SqlAtendimentosClienteAutoshopWhereSelect(request);
        }

        /// <summary>
        /// Campos do select da lita de atendimentos do cliente
        /// </summary>
        public string SqlAtendimentosClienteAutoshopCamposSelect()
        {
            // Always builds the televendas variant of the select list, and the from part below
            // does the same.
            return RetornarSqlConsultaProcurarAtendimento(true);
        }

        /// <summary>
        /// From do select da lita de atendimentos do cliente
        /// </summary>
        public string SqlAtendimentosClienteAutoshopFromSelect()
        {
            return RetornarFromConsultaProcurarAtendimento(true);
        }

        /// <summary>
        /// Where do select da lita de atendimentos do cliente
        /// </summary>
        private string SqlAtendimentosClienteAutoshopWhereSelect(TelAtendimentoAnaliseModel request)
        {
            // The base filter binds :Empresa, :Revenda, :DtaIni and :DtaFim, and the salesperson
            // and situation conditions are appended to it below.
            string camposSelect = $@" 
                          WHERE OA.EMPRESA = :Empresa
                            AND OA.REVENDA = :Revenda
                            AND CC.DTA_CONTATO BETWEEN :DtaIni AND :DtaFim " +
            "";

            // DtaFim is moved to the last hour of its day and written back into the request before
            // the comparison. So a range that starts and ends on the same day passes the check and
            // covers that whole day.
            request.DtaFim = request.DtaFim.UltimaHora();

            if (request.DtaIni > request.DtaFim)
                throw new BeltaroParametrosRequestInvalidos("Data final não pode ser inferior a data inicial.");

            // An empty or null Vendedores throws before any further clause is added, so the query
            // always has a salesperson filter.
            if (string.IsNullOrEmpty(request.Vendedores))
                throw new BeltaroParametrosRequestInvalidos("Nenhum vendedor informado.");

            List<string> lstVendedor = new List<string>();

            // Each comma-separated entry goes through ToInt and back to text, so only the
            // converted integers reach the IN list. Example: "12,7" becomes "AND OA.VENDEDOR in
            // (12,7)".
            if (request.Vendedores.Contains(","))
            {
                foreach (var item in request.Vendedores.Split(','))
                    lstVendedor.Add(item.ToInt().ToString());
            }
            else
            {
                lstVendedor.Add(request.Vendedores.ToInt().ToString());
            }

            camposSelect += @"  AND OA.VENDEDOR in (" + string.Join(",", lstVendedor) + ") ";

            List<string> lstSituacao = new List<string>();

            // The Aberto entry holds two codes in one string. Joined with the others, all three
            // flags set gives "in (0,1,9,8)". When none is 'S', no situation condition is added
            // and every situation is listed.
            if (request.AtendimentoAberto == 'S')
                lstSituacao.Add("0,1");

            if (request.AtendimentoFechado == 'S')
                lstSituacao.Add("9");

            if (request.AtendimentoCancelado == 'S')
                lstSituacao.Add("8");

            if (lstSituacao.Count > 0)
                camposSelect += @"  AND OA.SITUACAO in (" + string.Join(",", lstSituacao) + ") ";

            return camposSelect;
        }

        /// <summary>
        /// Mostra os totalizadores da lista de atendimentos do cliente
        /// </summary>
        private string SqlTotaisAtendimentosClienteAutoshopCamposSelect()
        {
            // For SITUACAO 9, piece and service values and costs come from FMI and FMS. Otherwise
            // the origin decides: 'P' uses PPB for pieces and 0 for services, and 'O' uses OPS and
            // OSS. Any other origin yields null, which SUM skips. The counters split situation-0
            // attendances by whether a 100% payment exists (QtdPagamento above 0) and whether the
            // opening and forwarded users are the same. For 'P', a budget number is also required.
            // Situation 1 with origin 'O' also counts as OsAbertas.
            string camposSelect = @" select sum(case when OA.SITUACAO = 9
                                        then FMI.ValorTotalPeca
                                     else case when OA.ORIGEM = 'P' 
                                                  then PPB.ValorTotalPeca
                                               when OA.ORIGEM = 'O'
                                                  then OPS.ValorTotalPeca
                                          end
                                end) VALORPECAS,
                                sum(case when OA.SITUACAO = 9
                                        then FMI.CustoTotalPeca
                                     else case when OA.ORIGEM = 'P' 
                                                  then PPB.CustoTotalPeca
                                               when OA.ORIGEM = 'O'
                                                  then OPS.CustoTotalPeca
                                          end
                                end) CustoPecas,
                                sum(case when OA.SITUACAO = 9
                                        then FMS.ValorTotalServico
                                     else case when OA.ORIGEM = 'P' 
                                                  then 0
                                               when OA.ORIGEM = 'O'
                                                  then OSS.ValorTotalServico
                                          end
                                end) VALORSERVICOS,
                                sum(case when OA.SITUACAO = 9
                                        then FMS.CustoTotalServico
                                     else case when OA.ORIGEM = 'P' 
                                                  then 0
                                               when OA.ORIGEM = 'O'
                                                  then OSS.CustoTotalServico
                                          end
                                end) CustoServicos,
                                Count(CC.CONTATO) Atendimentos,
                                SUM(case when OA.ORIGEM = 'P' 
                                            then case when coalesce(OO.NRO_ORCAMENTO,0) > 0 and CC.USUARIO_ABRIU = CC.USUARIO_ENCAMINHADO and OA.SITUACAO = 0 and COALESCE(OFP.QtdPagamento,0) > 0
                                                         then 1
                                                         else 0
                                                 end
                                         when OA.ORIGEM = 'O'
                                            then case when OA.SITUACAO = 0 and CC.USUARIO_ABRIU = CC.USUARIO_ENCAMINHADO and COALESCE(OFP.QtdPagamento,0) > 0
                                                         then 1
                                                         else 0
                                                 end
                                            else 0
                                    end
                                ) OrcamentosFechados,
                                SUM(case when OA.ORIGEM = 'P' 
                                            then case when coalesce(OO.NRO_ORCAMENTO,0) > 0 and COALESCE(OFP.QtdPagamento,0) = 0 and OA.SITUACAO = 0
                                                         then 1
                                                         else 0
                                                 end
                                         when OA.ORIGEM = 'O'
                                            then case when OA.SITUACAO = 0 and COALESCE(OFP.QtdPagamento,0) = 0
                                                         then 1
                                                         else 0
                                                 end
                                            else 0
                                    end
                                ) OrcamentosAbertos,
                                SUM(case when OA.ORIGEM = 'P' 
                                            then case when coalesce(OO.NRO_ORCAMENTO,0) > 0 and CC.USUARIO_ABRIU != CC.USUARIO_ENCAMINHADO and OA.SITUACAO = 0 and COALESCE(OFP.QtdPagamento,0) > 0
                                                         then 1
                                                         else 0
                                                 end
                                         when OA.ORIGEM = 'O'
                                            then case when (OA.SITUACAO = 0 and CC.USUARIO_ABRIU != CC.USUARIO_ENCAMINHADO and COALESCE(OFP.QtdPagamento,0) > 0) or (OA.SITUACAO = 1)
                                                         then 1
                                                         else 0
                                                 end
                                            else 0
                                    end
                                ) OsAbertas,
                                SUM(case when OA.SITUACAO = 9
                                            then 1
                                            else 0
                                    end
                                ) NfEmitidas,
                                SUM(case when OA.SITUACAO = 8
                                            then 1
                                            else 0
                                    end
                                ) Cancelados ";
            // Example: an 'O' attendance in situation 0 with one 100% payment, opened and
            // forwarded by the same user, adds 1 to OrcamentosFechados and nothing to
            // OrcamentosAbertos or OsAbertas. The same attendance with different users moves that
            // 1 to OsAbertas, and with no 100% payment it moves to OrcamentosAbertos.
            return camposSelect;
        }

        /// <summary>
        /// Mostra os totalizadores do from da lista de atendimentos do cliente
        /// </summary>
        private string SqlTotaisAtendimentosClienteAutoshopFromSelect()
        {
            // Adds the OFP alias that the totals select list relies on. The subquery counts
            // OFI_FORMA_PAGAMENTO rows with PERCENTUAL = 100 for each attendance key. Because the
            // join is a left join, attendances without such a payment stay in the result with a
            // null QtdPagamento, which the COALESCE calls turn into 0.
            string camposSelect = $@" {SqlAtendimentosClienteAutoshopFromSelect()}
                           left join (select count(0) QtdPagamento,
                                             OFP.EMPRESA,
                                             OFP.REVENDA,
                                             OFP.CONTATO
                                       from OFI_FORMA_PAGAMENTO OFP
                                      where OFP.PERCENTUAL = 100
                                      group by OFP.EMPRESA, OFP.REVENDA, OFP.CONTATO
                                     ) OFP on (OFP.EMPRESA = OA.EMPRESA and OFP.REVENDA = OA.REVENDA and OFP.CONTATO = OA.CONTATO) ";

            return camposSelect;
        }
    }
}
