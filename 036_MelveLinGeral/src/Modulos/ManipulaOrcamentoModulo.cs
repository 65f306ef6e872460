/*
 * Creates, looks up, relinks and cancels service quotes (OFI_ORCAMENTO rows) for a contact, which
 * is keyed by company, branch and contact number. Cancellation is the longest path.
 * CancelaOrcamento marks the quote with situation 8 and walks its requested parts, resetting their
 * situation and reversing stock. It checks stock and commitment levels, takes a snapshot of the
 * parts into OFI_PECA_ORCAMENTO, and finally detaches the quote from its solicitations. The
 * private steps share the MinhaTransacao field, so they run in the transaction CancelaOrcamento
 * opened or in the one given to the constructor. Creating a quote takes the next number, reads
 * validity days and the default note from PEC_PARAMETRO, and inserts the row; the autoshop variant
 * also links every solicitation of the contact to it.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Business module for quote operations; database access goes through the DbContext inherited
    /// from BaseModulo.
    /// </summary>
    public class ManipulaOrcamentoModulo : BaseModulo
    {
        /// <summary>
        /// Status code given to BeltaroException for rule violations during cancellation, such as
        /// negative quoted stock or parts still committed. Unexpected errors are wrapped with 500
        /// instead.
        /// </summary>
        public const int CodigoStatusWarning = 412;

        /// <summary>
        /// Transaction shared by the private cancellation helpers and the public Remove methods. It
        /// is set by the constructor, and it is overwritten whenever CancelaOrcamento opens its own
        /// transaction.
        /// </summary>
        private DbTransaction MinhaTransacao { get; set; }

        public ManipulaOrcamentoModulo() {}

        /// <summary>
        /// Store a transaction here when the caller owns it, and then call CancelaOrcamento with
        /// transactionExterna true so the helpers join it instead of opening a new one.
        /// </summary>
        public ManipulaOrcamentoModulo(IMelveLinDbContext _dbContext, DbTransaction transaction = null) : base(_dbContext)
        {
            this.MinhaTransacao = transaction;
        }

        /// <summary>
        /// Cancels every quote of the contact, with no payment filter. Each call uses the default
        /// transactionExterna false, so each quote commits in its own transaction. If the third
        /// quote fails, the first two stay cancelled.
        /// </summary>
        public void CancelaOrcamentos(DadosIdentificacaoAtendimentoModel infoContato, DateTime? dataProcessamento, bool atendimentoBalcao)
        {
            var orcamentos = AchaOrcamentosDoContato(infoContato);
            foreach (var orcamento in orcamentos)
            {
                CancelaOrcamento(new DadosIdentificacaoOrcamentoModel
                {
                    InfoContato = infoContato,
                    NumeroOrcamento = orcamento.NumeroOrcamento
                }, dataProcessamento, atendimentoBalcao);
            }
        }

        /// <summary>
        /// Returns the quote number of the contact's most recent solicitation that has a quote not
        /// in situation 8, the situation CancelaOrcamento writes. COALESCE turns a missing quote
        /// into 0, so the "&gt; 0" filter drops solicitations without one. Sorting by
        /// NRO_SOLICITACAO descending puts the newest first, and that row supplies the scalar.
        /// </summary>
        public long BuscaNroOrcamentoSolicitacao(int Empresa, int Revenda, long Contato)
        {
            string sql = $@"SELECT
                                    OFR.NRO_ORCAMENTO
                                FROM OFI_SOLICITACAO OFS
	                                LEFT OUTER JOIN OFI_ORDEM_SERVICO OOS ON OOS.CONTATO = OFS.CONTATO and OOS.EMPRESA = OFS.EMPRESA and OOS.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_ORCAMENTO OFR ON OFS.NRO_ORCAMENTO = OFR.NRO_ORCAMENTO and OFR.EMPRESA = OFS.EMPRESA and OFR.REVENDA = OFS.REVENDA
                                    LEFT OUTER JOIN OFI_APROVACAO OA ON OA.APROVACAO = OFR.APROVACAO
	                            WHERE 
                                    OFS.EMPRESA = :Empresa
                                    and OFS.REVENDA = :Revenda
                                    and OFS.CONTATO = :Contato
									and COALESCE(OFR.SITUACAO,0) <> 8
                                    and COALESCE(OFR.NRO_ORCAMENTO,0) > 0
                                ORDER BY OFS.NRO_SOLICITACAO DESC";
            return DbContext.ObterScalar<long>(sql, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato
            });
        }

        /// <summary>
        /// Writes the payment-form code into each quote found by the payment-based search. Quotes
        /// with no OFI_FORMA_PAGAMENTO rows of the contact's origin are not returned by that
        /// search, so they are left unchanged.
        /// </summary>
        public void AtualizaCondicaoPagamentoNoOrcamento(DadosIdentificacaoAtendimentoModel infoContato, char situacao)
        {
            var orcamentos = AchaOrcamentosDoContato(infoContato, true);
            foreach (var orcamento in orcamentos)
            {
                string sql = "update OFI_ORCAMENTO set FORMA_PAGAMENTO = :situacao where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_ORCAMENTO = :orcamento";
                DbContext.Execute(sql, new
                {
                    orcamento = orcamento.NumeroOrcamento,
                    Empresa = infoContato.Empresa,
                    Revenda = infoContato.Revenda,
                    Contato = infoContato.Contato,
                    situacao = situacao
                });
            }
        }

        /// <summary>
        /// Inserts a counter-sale quote with situation 0 and returns the number it was given. The
        /// discount is stored both as a value and as a percentage of valorTotal.
        /// </summary>
        public long CriaOrcamentoAtendimentoBalcao(DadosIdentificacaoAtendimentoModel infoContato, decimal valorDesconto, double valorTotal)
        {
            // The number comes from the shared sequence helper for column NRO_ORCAMENTO of
            // OFI_ORCAMENTO, so it is fixed before the insert runs.
            long numeroOrcamento = new FuncoesGerais().BuscaProximoNumero(
                infoContato.Empresa,
                infoContato.Revenda,
                "OFI_ORCAMENTO",
                "NRO_ORCAMENTO",
                1,
                "",
                0);

            string sqlOrcamento =
                "INSERT INTO OFI_ORCAMENTO \n" +
                "( EMPRESA, REVENDA, CONTATO, NRO_ORCAMENTO,\n" +
                $"\t\t\t\t\t DTA_ORCAMENTO, DTA_VALIDADE, SITUACAO, OBSERVACAO, \n" +
                "\t\t\t\t\t PER_DESCONTO_PECA, VAL_DESCONTO_PECA, VAL_DESCONTO_MO, PER_DESCONTO_MO,\n" +
                "\t\t\t\t\t FRANQUIA ) VALUES (\n" +
                "\t\t\t\t  :Empresa, :Revenda, :Contato, :numeroOrcamento,\n" +
                "\t\t\t\t\t :dataOrcamento, :dataValidade, 0, :observacao,\n" +
                  "\t\t\t\t\t :percentualDesconto, :valorDesconto, 0.0, 0.0, 'N') ";

            string observacao = ObservacaoPadraoOrcamentoPecas(infoContato);
            DateTime dataOrcamento = DateTime.Now.Date;
            // A missing validity setting yields 0 days, which is then handed to the calendar
            // calculation together with today's date.
            int dias = DiasValidadeOrcamento(infoContato);
            DateTime dataValidade = GerCalendario.CalculaDataValidade(
                infoContato.Empresa,
                infoContato.Revenda,
                dataOrcamento,
                dias);

            // Example: a discount of 15 on a total of 300 gives 100 * 15 / 300 = 5 percent. A
            // total of 0 or less, and NaN (which fails the comparison), gives 0 and avoids
            // dividing by zero.
            decimal percentualDesconto = valorTotal > 0
                ? 100 * valorDesconto / (decimal)valorTotal
                : 0;

            // This runs without a transaction argument, unlike the cancellation helpers.
            DbContext.Execute(sqlOrcamento, new
            {
                Empresa = infoContato.Empresa,
                Revenda = infoContato.Revenda,
                Contato = infoContato.Contato,
                numeroOrcamento = numeroOrcamento,
                dataOrcamento = dataOrcamento,
                dataValidade = dataValidade,
                observacao = observacao,
                percentualDesconto = percentualDesconto,
                valorDesconto = valorDesconto
            });

            return numeroOrcamento;
        }

        /// <summary>
        /// Reads the branch's default quote note. When the setting is null or empty, it falls back
        /// to a fixed text.
        /// </summary>
        private string ObservacaoPadraoOrcamentoPecas(DadosIdentificacaoAtendimentoModel infoContato)
        {
            var sql = "SELECT OBS_ORCAMENTO FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            // infoContato is passed directly as the parameter object, so its Empresa and Revenda
            // properties bind :Empresa and :Revenda.
            string observacao = DbContext.ObterScalar<string>(sql, infoContato);

            if (string.IsNullOrEmpty(observacao))
            {
                observacao = "ORCAMENTO PARA PECA BALCAO";
            }

            return observacao;
        }

        /// <summary>
        /// Returns the configured validity days for the branch, or 0 when the column is null or no
        /// value comes back. The optional transaction lets CriarOrcamentoAutoshop read inside its
        /// own transaction.
        /// </summary>
        private int DiasValidadeOrcamento(DadosIdentificacaoAtendimentoModel infoContato, DbTransaction transaction = null)
        {
            var sql = "SELECT DIAS_VALIDADE_ORCAMENTO FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            var dias = DbContext.ObterScalar<int?>(sql, infoContato, transaction);

            return dias ?? 0;
        }

        /// <summary>
        /// Compares valorAtual with the ValorLiquido of the last row returned by the payment-based
        /// search. Example: 150.00 against 149.99 differs by exactly 0.01 and returns true; 150.00
        /// against 150.005 returns false.
        /// </summary>
        public bool TemOrcamentoAnteriorComValolrDiferente(DadosIdentificacaoAtendimentoModel infoContato, decimal valorAtual)
        {
            var orcamentosAnteriores = AchaOrcamentosDoContato(infoContato, true);

            if (orcamentosAnteriores == null || orcamentosAnteriores.Count == 0)
            {
                return false;
            }
            else
            {
                decimal valorOrcamentos = orcamentosAnteriores[orcamentosAnteriores.Count - 1].ValorLiquido;

                // True when the contact's payment total differs by at least one cent; an empty or
                // null list means no earlier quote and returns false.
                return (Math.Abs(valorOrcamentos - valorAtual) >= 0.01M);
            }
        }

        /// <summary>
        /// Lists the contact's quotes as NumeroOrcamentoModel, with the discount columns summed,
        /// and ValorLiquido filled only when the payment flag is set.
        /// </summary>
        public List<NumeroOrcamentoModel> AchaOrcamentosDoContato(DadosIdentificacaoAtendimentoModel infoContato, bool pesquisaOrcamentosComFormaDePagamento = false)
        {
            var sql = "";
            if (pesquisaOrcamentosComFormaDePagamento)
            {                
                // The origin letter depends only on CodigoOrigem: 32 or more selects 'P', for
                // example 32 gives 'P' and 31 gives 'O'. The letter is inlined into the SQL text.
                char origem = infoContato.CodigoOrigem >= 32 ? 'P' : 'O';

                // OFI_FORMA_PAGAMENTO is joined on company, branch and contact only, not on the
                // quote number. Each quote's ValorLiquido is therefore the sum of all of the
                // contact's payment rows for that origin. The inner join drops every quote when
                // the contact has no such rows.
                sql =
                   $@"SELECT OO.NRO_ORCAMENTO NumeroOrcamento, 
                            OO.DTA_ORCAMENTO DataOrcamento,
                            OO.DTA_VALIDADE DataValidade,
                            OO.OBSERVACAO Observacao,
                            (COALESCE(OO.VAL_DESCONTO_PECA, 0) + COALESCE(OO.VAL_DESCONTO_MO, 0)) ValorDesconto,
                            SUM(OFP.VALOR) ValorLiquido
                        FROM OFI_ORCAMENTO OO INNER JOIN OFI_FORMA_PAGAMENTO OFP 
                            ON OFP.EMPRESA = OO.EMPRESA AND OFP.REVENDA = OO.REVENDA AND OFP.CONTATO = OO.CONTATO
                        WHERE OO.EMPRESA = :Empresa AND OO.REVENDA = :Revenda AND OO.CONTATO = :Contato AND OFP.ORIGEM = '{origem}'
                        GROUP BY OO.NRO_ORCAMENTO, OO.DTA_ORCAMENTO, OO.DTA_VALIDADE, OO.OBSERVACAO, OO.VAL_DESCONTO_MO, OO.VAL_DESCONTO_PECA";
            }
            else
            {
                // Without the payment filter, ValorLiquido is the constant 0 and no payment table
                // is read.
                sql =
                    @"SELECT OO.NRO_ORCAMENTO NumeroOrcamento, 
                            OO.DTA_ORCAMENTO DataOrcamento,
                            OO.DTA_VALIDADE DataValidade,
                            OO.OBSERVACAO Observacao,
                            (COALESCE(OO.VAL_DESCONTO_PECA, 0) + COALESCE(OO.VAL_DESCONTO_MO, 0)) ValorDesconto,
                            0 ValorLiquido
                        FROM OFI_ORCAMENTO OO 
                        WHERE OO.EMPRESA = :Empresa AND OO.REVENDA = :Revenda AND OO.CONTATO = :Contato 
                        GROUP BY OO.NRO_ORCAMENTO, OO.DTA_ORCAMENTO, OO.DTA_VALIDADE, OO.OBSERVACAO, OO.VAL_DESCONTO_MO, OO.VAL_DESCONTO_PECA";
            }


            return DbContext.ObterLista<NumeroOrcamentoModel>(sql, infoContato);
        }

        /// <summary>
        /// Cancels one quote. Situation 8 is written first, and each requested part is then reset,
        /// has its pending row deleted and has its stock reversed. Stock and commitment checks
        /// follow, then the payment, service, part and solicitation cleanups, and the commit. With
        /// transactionExterna true, nothing is committed or rolled back here, and the caller's
        /// MinhaTransacao is used.
        /// </summary>
        public void CancelaOrcamento(
            DadosIdentificacaoOrcamentoModel infoOrcamento,
            DateTime? dataProcessamento,
            bool atendimentoBalcao,
            bool transactionExterna = false,
            bool isAutoshop = false)
        {
            if (!transactionExterna)
            {
                // Replaces MinhaTransacao, so every helper below and any later public call on this
                // instance use this transaction.
                MinhaTransacao = DbContext.BeginTrasaction();
            }

            // The setting is read before the try, inside the transaction just opened.
            bool configComprometePecaPendente = ConfiguradoParaComprometerItemPendente(infoOrcamento.InfoContato);

            try
            {
                AtualizaSituacaoOfiOrcamento(infoOrcamento, 8);
                // The list is read before any part is updated. peca.Situacao therefore keeps the
                // pre-cancellation value that the checks below use.
                var pecasParaCancelar = AchaPecasSolicitadas(infoOrcamento);

                foreach (var peca in pecasParaCancelar)
                {
                    if (!isAutoshop)
                    {
                        // Autoshop cancellations keep the OFI_PECA_PENDENTE rows.
                        DeletePecaPendente(peca);
                    }

                    // The part normally goes to situation 1. For autoshop parts in situation 4,
                    // the helper keeps 4 and zeroes QTD_ALOCADA instead.
                    AtualizaSituacaoOfiPecaSolicitada(peca, 1, isAutoshop);

                    // This tests the situation read before the update above, because the model
                    // object is not refreshed.
                    if (peca.Situacao == 2 || 
                        peca.Situacao == 4)
                    { 
                        var movimentaItemModulo = new MovimentaItemModulo(DbContext);
                        // Moves the allocated quantity back as a negative amount between the
                        // "ORCADA" and "OFICINA" locations given here. For example, 3 allocated
                        // units move as -3. A null allocation moves 0.
                        movimentaItemModulo.MovimentaItem(
                       infoOrcamento.InfoContato.Empresa,
                            infoOrcamento.InfoContato.Revenda,
                            peca.CodigoItemEstoque,
                            "ORCADA",
                            "OFICINA",
                            -peca.QuantidadeAlocada.GetValueOrDefault(),
                            null,
                            MinhaTransacao);
                    }

                    // Stock is re-read after the movement, so the check sees the quantity as
                    // updated by MovimentaItem within the same transaction.
                    var estoqueOrcada = BuscaEstoqueNaPecItemRevenda(peca);

                    if (estoqueOrcada.QuantidadeOrcada < 0)
                    {
                        // Throwing here lands in the catch below, which rolls back an internally
                        // opened transaction and rethrows this exception with status 412.
                        throw new BeltaroException($"Falha ao atualizar estoque - quantidade orçada negativa para o item {peca.NomeItemEstoque} em {peca.Empresa}.{peca.Revenda}", "", null, CodigoStatusWarning);
                    }

                    // Commitment is reduced only when the branch parameter is 'S' and the item
                    // still has committed quantity above zero.
                    if (configComprometePecaPendente && estoqueOrcada.QuantidadeComprometida > 0)
                    {
                        AtualizaQuantidadeComprometidaNaPecItemRevenda(peca);
                    }
                   
                }

                // Payment rows are deleted for the whole contact, limited to conditions registered
                // for the company, not only for this quote.
                ExcluiCondicaoDePagamento(infoOrcamento.InfoContato);
                // This must run after the part situations were reset and before
                // RemoveOrcamentoDaOfiSolicitacao. Its query finds the solicitations through
                // NRO_ORCAMENTO, which that later step clears.
                VerificaItensComprometidosNasSolicitacoes(infoOrcamento);
                RemoveServicosAtuaisDaOfiServicoOrcamento(infoOrcamento);
                // The old part snapshot is deleted first, so the insert below replaces it instead
                // of adding duplicate rows.
                RemoveItensAtuaisDaOfiPecaOrcamento(infoOrcamento);
                // This copies the parts with their new situations. It must precede
                // RemoveOrcamentoDaOfiSolicitacao, because the copy selects solicitations by
                // NRO_ORCAMENTO.
                GravaItensCanceladosNaOfiPecaOrcamento(infoOrcamento);
                RemoveOrcamentoDaOfiSolicitacao(infoOrcamento);


                if (!transactionExterna)
                {
                    DbContext.CommitTransaction(MinhaTransacao);
                }
            }
            catch (Exception ex)
            {
                // A caller-owned transaction is left for the caller to roll back.
                if (!transactionExterna)
                {
                    DbContext.RollbackTransaction(MinhaTransacao);
                }

                // Exact type match: subclasses of BeltaroException are wrapped like any other
                // error with status 500.
                if (ex.GetType() == typeof(BeltaroException))
                {
                    throw (BeltaroException)ex;
                }
                else
                {
                    throw new BeltaroException(ex, "Falha ao cancelar orçamento: " + BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true), 500, "");
                }
            }


            // This runs after the commit and outside the try. An exception here is neither wrapped
            // nor rolled back, and the cancellation stays committed.
            GravaContatoPosVendaOrcamentoCancelado(
                infoOrcamento,
                dataProcessamento,
                atendimentoBalcao);
        }

        /// <summary>
        /// Deletes the service lines of this quote inside MinhaTransacao.
        /// </summary>
        private void RemoveServicosAtuaisDaOfiServicoOrcamento(DadosIdentificacaoOrcamentoModel infoOrcamento)
        {
            var sqlOfiServicoOrcamento = @"DELETE FROM OFI_SERVICO_ORCAMENTO
							WHERE EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND CONTATO = :Contato
							AND NRO_ORCAMENTO = :NroOrcamento";

            DbContext.Execute(sqlOfiServicoOrcamento, new
            {
                Empresa = infoOrcamento.InfoContato.Empresa,
                Revenda = infoOrcamento.InfoContato.Revenda,
                Contato = infoOrcamento.InfoContato.Contato,
                NroOrcamento = infoOrcamento.NumeroOrcamento
            }, MinhaTransacao);
        }

        /// <summary>
        /// Returns true only when COMPROMETE_ITEM_PENDENTE is 'S'. A null value, no row, or any
        /// other character gives false.
        /// </summary>
        private bool ConfiguradoParaComprometerItemPendente(IdentificadorBaseAtendimentoModel infoContato)
        {
            var sql = "SELECT COMPROMETE_ITEM_PENDENTE FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            char? confComprometePendente = DbContext.ExecuteScalar<char?>(sql, infoContato, MinhaTransacao);

            return confComprometePendente != null && confComprometePendente == 'S';
        }

        /// <summary>
        /// Sets the quote's SITUACAO to the given code; CancelaOrcamento passes 8.
        /// </summary>
        private void AtualizaSituacaoOfiOrcamento(DadosIdentificacaoOrcamentoModel infoOrcamento, int novaSituacao)
        {
            var sqlOfiOrcamento = @"UPDATE OFI_ORCAMENTO SET SITUACAO = :Situacao 
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CONTATO = :Contato
                                AND NRO_ORCAMENTO = :NumeroOrcamento";

            DbContext.Execute(sqlOfiOrcamento, new
            {
                Empresa = infoOrcamento.InfoContato.Empresa,
                Revenda = infoOrcamento.InfoContato.Revenda,
                Contato = infoOrcamento.InfoContato.Contato,
                NumeroOrcamento = infoOrcamento.NumeroOrcamento,
                Situacao = novaSituacao
            }, MinhaTransacao);
        }

        /// <summary>
        /// Finds the contact's requested parts with situation above 1 that belong to solicitations
        /// not in situation 8. It adds the stock item's codes and description, and the
        /// solicitation's quote number.
        /// </summary>
        private List<PecaSolicitadaParaCancelamentoModel> AchaPecasSolicitadas(DadosIdentificacaoOrcamentoModel infoOrcamento)
        {
            var sql = @"SELECT 
                            PS.EMPRESA Empresa,
                            PS.REVENDA Revenda,
                            PS.CONTATO Contato,
                            PS.NRO_SOLICITACAO NumeroSolicitacao,
                            PS.NRO_LANCAMENTO NumeroLancamento,
                            PS.SITUACAO Situacao,
                            PS.QUANTIDADE Quantidade,
                            PS.QTD_ALOCADA QuantidadeAlocada,
                            PIE.ITEM_ESTOQUE CodigoItemEstoque,
                            PIE.ITEM_ESTOQUE_PUB NomeItemEstoque,
                            PIE.DES_ITEM_ESTOQUE ItemEstoqueDescricao,
                            SOL.NRO_ORCAMENTO NumeroOrcamento
                        FROM OFI_PECA_SOLICITADA PS, PEC_ITEM_ESTOQUE PIE, OFI_SOLICITACAO SOL
                        WHERE PS.EMPRESA = :Empresa
                            AND PS.REVENDA = :Revenda
                            AND PS.CONTATO = :Contato
                            AND PS.SITUACAO > 1
                            AND PIE.EMPRESA = PS.EMPRESA
                            AND PIE.ITEM_ESTOQUE = PS.ITEM_ESTOQUE
                            AND SOL.EMPRESA = PS.EMPRESA
                            AND SOL.REVENDA = PS.REVENDA
                            AND SOL.CONTATO = PS.CONTATO
                            AND SOL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO
                            AND SOL.SITUACAO <> 8";

            // For origin 27, parts in situation 4 are kept only when they have an allocated
            // quantity above 0. Parts in other situations pass unchanged.
            if (infoOrcamento.InfoContato.CodigoOrigem == 27)
            {
                sql += " AND (PS.SITUACAO != 4 or (PS.SITUACAO = 4 and coalesce(PS.QTD_ALOCADA,0) > 0))";
            }

            // A quote number of 0 or less adds no filter, so every qualifying part of the contact
            // is returned.
            if (infoOrcamento.NumeroOrcamento > 0)
            {
                sql += $" AND NRO_ORCAMENTO = {infoOrcamento.NumeroOrcamento}";
            }
            
            var pecasParaCancelar = DbContext.ObterLista<PecaSolicitadaParaCancelamentoModel>(sql, infoOrcamento.InfoContato, MinhaTransacao);

            return pecasParaCancelar;
        }

        /// <summary>
        /// Removes the pending-part row matched by the part's solicitation and entry numbers. The
        /// model object supplies the parameters.
        /// </summary>
        private void DeletePecaPendente(PecaSolicitadaParaCancelamentoModel peca)
        {
            var sql = @"DELETE FROM OFI_PECA_PENDENTE
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND NRO_SOLICITACAO = :NumeroSolicitacao
                            AND NRO_LANCAMENTO = :NumeroLancamento";
            DbContext.Execute(sql, peca, MinhaTransacao);
        }

        /// <summary>
        /// Builds the UPDATE with the situation inlined. An autoshop part already in situation 4
        /// keeps 4 and has QTD_ALOCADA set to 0, whatever novaSituacao was passed.
        /// </summary>
        private void AtualizaSituacaoOfiPecaSolicitada(PecaSolicitadaParaCancelamentoModel peca, int novaSituacao, bool isAutoshop)
        {
            var sqlQTD_ALOCADA = "";
            if (isAutoshop && peca.Situacao == 4)
            {
                novaSituacao = 4;
                sqlQTD_ALOCADA = " ,QTD_ALOCADA = 0";
            }

            var sqlOfiPecaSolicitadaUpdate = $@"UPDATE OFI_PECA_SOLICITADA SET SITUACAO = {novaSituacao} {sqlQTD_ALOCADA}
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND NRO_SOLICITACAO = :NumeroSolicitacao
                            AND NRO_LANCAMENTO = :NumeroLancamento";

            DbContext.Execute(sqlOfiPecaSolicitadaUpdate, peca, MinhaTransacao);
        }

        /// <summary>
        /// Reads the quoted and committed quantities of the part's item for its branch, inside
        /// MinhaTransacao.
        /// </summary>
        private ConfereEstoqueOrcamentoModel BuscaEstoqueNaPecItemRevenda(PecaSolicitadaParaCancelamentoModel peca)
        {
            var sqlSelectPecItemRevenda = @"SELECT QTD_ORCADA QuantidadeOrcada, QTD_COMPROMETIDA QuantidadeComprometida
                        FROM PEC_ITEM_REVENDA
                        WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ITEM_ESTOQUE = :CodigoItemEstoque";
            var estoqueItem = DbContext.Obter<ConfereEstoqueOrcamentoModel>(sqlSelectPecItemRevenda, peca, MinhaTransacao);

            return estoqueItem;
        }

        /// <summary>
        /// Subtracts the part's QuantidadeInteira from QTD_COMPROMETIDA for the item and branch.
        /// </summary>
        private void AtualizaQuantidadeComprometidaNaPecItemRevenda(PecaSolicitadaParaCancelamentoModel peca)
        {
            var updatePecItemRevenda = @"UPDATE PEC_ITEM_REVENDA SET QTD_COMPROMETIDA = QTD_COMPROMETIDA - :QuantidadeInteira
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ITEM_ESTOQUE = :CodigoItemEstoque";
            DbContext.Execute(updatePecItemRevenda, peca, MinhaTransacao);
        }

        /// <summary>
        /// Deletes the contact's payment rows whose condition exists in FAT_CONDICAO_PAGAMENTO for
        /// the same company.
        /// </summary>
        private void ExcluiCondicaoDePagamento(DadosIdentificacaoAtendimentoModel infoContato)
        {
            var sqlOfiFormaPagamento = @"DELETE FROM OFI_FORMA_PAGAMENTO
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND CONDICAO IN (SELECT CONDICAO FROM FAT_CONDICAO_PAGAMENTO WHERE EMPRESA = :Empresa)";
            DbContext.Execute(sqlOfiFormaPagamento, infoContato, MinhaTransacao);
        }

        /// <summary>
        /// Fails the cancellation when any part of a solicitation still linked to this quote is
        /// still in a committed situation after the reset loop.
        /// </summary>
        private void VerificaItensComprometidosNasSolicitacoes(DadosIdentificacaoOrcamentoModel infoOrcamento)
        {
           // The {0} slot receives the situation filter chosen below by origin.
           var sqlVerificaComprometimentoPendente = @"SELECT 
                            PIE.ITEM_ESTOQUE CodigoItemEstoque,
                            PIE.ITEM_ESTOQUE_PUB NomeItemEstoque
                        FROM OFI_SOLICITACAO OSO, OFI_PECA_SOLICITADA PS, PEC_ITEM_ESTOQUE PIE
                        WHERE OSO.EMPRESA = :Empresa
                            AND OSO.REVENDA = :Revenda
                            AND OSO.CONTATO = :Contato
                            AND OSO.NRO_ORCAMENTO = :NumeroOrcamento
                            AND OSO.EMPRESA = PS.EMPRESA
                            AND OSO.REVENDA = PS.REVENDA
                            AND OSO.CONTATO = PS.CONTATO
                            AND OSO.NRO_SOLICITACAO = PS.NRO_SOLICITACAO
                            {0}
                            AND PIE.EMPRESA = PS.EMPRESA
                            AND PIE.ITEM_ESTOQUE = PS.ITEM_ESTOQUE";

            // Origin 27 treats only situation 2 as committed. Every other origin also counts
            // situation 4.
            if (infoOrcamento.InfoContato.CodigoOrigem == 27)
            {
                sqlVerificaComprometimentoPendente = string.Format(sqlVerificaComprometimentoPendente, " AND PS.SITUACAO IN (2) ");
            }
            else
            {
                sqlVerificaComprometimentoPendente = string.Format(sqlVerificaComprometimentoPendente, " AND PS.SITUACAO IN (2, 4) ");
            }

            var itensEmFalta = DbContext.ObterLista<PecaSolicitadaParaCancelamentoModel>(
                sqlVerificaComprometimentoPendente,
                new {
                    Empresa = infoOrcamento.InfoContato.Empresa,
                    Revenda = infoOrcamento.InfoContato.Revenda,
                    Contato = infoOrcamento.InfoContato.Contato,
                    NumeroOrcamento = infoOrcamento.NumeroOrcamento
                },
                MinhaTransacao);


            if (itensEmFalta != null  && itensEmFalta.Count > 0)
            {
                // The item codes are joined with ", ". For example, items A and B produce "[A, B]"
                // in the message.
                var codigosItensComErro = "";
                var virgula = "";
                foreach (var itemEmFalta in itensEmFalta)
                {
                    codigosItensComErro += virgula + itemEmFalta.NomeItemEstoque;
                    virgula = ", ";
                }

                // This is thrown inside CancelaOrcamento's try, so the transaction is rolled back,
                // and the status stays 412 because the type matches exactly.
                throw new BeltaroException(string.Format("[Erro 2422] Orçamento não cancelado. Erro ao descomprometer o item [{0}].", codigosItensComErro), "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Deletes the quote's existing part snapshot before GravaItensCanceladosNaOfiPecaOrcamento
        /// writes a new one.
        /// </summary>
        private void RemoveItensAtuaisDaOfiPecaOrcamento(DadosIdentificacaoOrcamentoModel infoOrcamento)
        {
            var sqlOfiPecaOrcamento = @"DELETE FROM OFI_PECA_ORCAMENTO
							WHERE EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND CONTATO = :Contato
							AND NRO_ORCAMENTO = :NroOrcamento";

            DbContext.Execute(sqlOfiPecaOrcamento, new
            {
                Empresa = infoOrcamento.InfoContato.Empresa,
                Revenda = infoOrcamento.InfoContato.Revenda,
                Contato = infoOrcamento.InfoContato.Contato,
                NroOrcamento = infoOrcamento.NumeroOrcamento
            }, MinhaTransacao);
        }

        /// <summary>
        /// Copies every requested part of the solicitations pointing at this quote into
        /// OFI_PECA_ORCAMENTO. The copy includes situation, quantities, prices and discounts, and
        /// it is filtered by company, branch and quote number but not by contact.
        /// </summary>
        private void GravaItensCanceladosNaOfiPecaOrcamento(DadosIdentificacaoOrcamentoModel infoOrcamento)
        {
            var sqlOfiPecaOrcamentoInsert = @"INSERT INTO OFI_PECA_ORCAMENTO 
                            ( EMPRESA, REVENDA, CONTATO, NRO_ORCAMENTO, 
                                NRO_SOLICITACAO, NRO_LANCAMENTO, MOTIVO_CANCELAMENTO, 
                                REVENDA_ESTOQUE, ROMANEIO, SITUACAO, KIT, ITEM_ESTOQUE, 
                                QUANTIDADE, QTD_ALOCADA, VAL_UNITARIO, VAL_DESCONTO,
                                PER_DESCONTO, VAL_AJUSTADO, TIPO_DESCONTO, DTA_SOLICITACAO ) 
                        SELECT PS.EMPRESA, PS.REVENDA, PS.CONTATO, SL.NRO_ORCAMENTO,
                                PS.NRO_SOLICITACAO, PS.NRO_LANCAMENTO, PS.MOTIVO_CANCELAMENTO,
                                PS.REVENDA_ESTOQUE, PS.ROMANEIO, PS.SITUACAO, PS.KIT, PS.ITEM_ESTOQUE, 
                                PS.QUANTIDADE, PS.QTD_ALOCADA, PS.VAL_UNITARIO, PS.VAL_DESCONTO,
                                PS.PER_DESCONTO, PS.VAL_AJUSTADO, PS.TIPO_DESCONTO, PS.DTA_SOLICITACAO
                            FROM OFI_PECA_SOLICITADA PS
                                INNER JOIN OFI_SOLICITACAO SL
                                    ON ( SL.EMPRESA = PS.EMPRESA
                                        AND SL.REVENDA = PS.REVENDA
                                        AND SL.CONTATO = PS.CONTATO
                                        AND SL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO )
                            WHERE SL.EMPRESA = :Empresa
                                AND   SL.REVENDA = :Revenda
                                AND   SL.NRO_ORCAMENTO = :NumeroOrcamento";
            DbContext.Execute(sqlOfiPecaOrcamentoInsert, new
            {
                Empresa = infoOrcamento.InfoContato.Empresa,
                Revenda = infoOrcamento.InfoContato.Revenda,
                NumeroOrcamento = infoOrcamento.NumeroOrcamento
            }, MinhaTransacao);
        }

        /// <summary>
        /// Clears the quote number from the contact's solicitations that reference this quote.
        /// </summary>
        private void RemoveOrcamentoDaOfiSolicitacao(DadosIdentificacaoOrcamentoModel infoOrcamento)
        {
            var sqlUpdateOfiSolicitacao = @"UPDATE OFI_SOLICITACAO SET NRO_ORCAMENTO = NULL
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND NRO_ORCAMENTO = :NumeroOrcamento";
            DbContext.Execute(sqlUpdateOfiSolicitacao, new
            {
                Empresa = infoOrcamento.InfoContato.Empresa,
                Revenda = infoOrcamento.InfoContato.Revenda,
                Contato = infoOrcamento.InfoContato.Contato,
                NumeroOrcamento = infoOrcamento.NumeroOrcamento
            }, MinhaTransacao);
        }

        /// <summary>
        /// Public form of the same update for callers outside cancellation. It runs in whatever
        /// MinhaTransacao currently holds: the constructor's transaction, or the one the last
        /// CancelaOrcamento opened.
        /// </summary>
        public void RemoveOrcamentoDaOfiSolicitacao(int Empresa, int Revenda, long Contato, long NumeroOrcamento)
        {
            var sqlUpdateOfiSolicitacao = @"UPDATE OFI_SOLICITACAO SET NRO_ORCAMENTO = NULL
                        WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND NRO_ORCAMENTO = :NumeroOrcamento";
            DbContext.Execute(sqlUpdateOfiSolicitacao, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                NumeroOrcamento = NumeroOrcamento
            }, MinhaTransacao);
        }

        /// <summary>
        /// Clears APROVADO and APROVACAO on the quote. It also uses the instance's current
        /// MinhaTransacao.
        /// </summary>
        public void RemoveAprovacaoOrcamento(int Empresa, int Revenda, long Contato, long NumeroOrcamento)
        {
            var sql = @"UPDATE OFI_ORCAMENTO 
	                            SET APROVADO = null, 
		                            APROVACAO = null
                            WHERE
	                            EMPRESA = :Empresa
	                            AND REVENDA = :Revenda
	                            AND CONTATO = :Contato
	                            AND NRO_ORCAMENTO = :NumeroOrcamento";
            DbContext.Execute(sql, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                NumeroOrcamento = NumeroOrcamento
            }, MinhaTransacao);
        }
        /// <summary>
        /// For non-counter sales, it looks up the quote's client through the attendance and contact
        /// tables. Counter sales skip the lookup.
        /// </summary>
        private void GravaContatoPosVendaOrcamentoCancelado(DadosIdentificacaoOrcamentoModel infoOrcamento, DateTime? dataProcessamento, bool atendimentoBalcao)
        {
            if (!atendimentoBalcao)
            {
                var clienteId = AchaContatoDoOrcamento(infoOrcamento);
            }
        }

        /// <summary>
        /// Returns the contact's client number when the quote, its attendance, the contact and the
        /// client all match. The scalar comes from the first matching row, read without
        /// MinhaTransacao.
        /// </summary>
        private int AchaContatoDoOrcamento(DadosIdentificacaoOrcamentoModel infoOrcamento)
        {
            var sql = @"SELECT CONTATO.CLIENTE
                        FROM OFI_ORCAMENTO ORC,
                            OFI_ATENDIMENTO ATENDE,
                            CAC_CONTATO CONTATO,
                            FAT_CLIENTE CLIENTE
                        WHERE ORC.EMPRESA = :Empresa
                            AND ORC.REVENDA = :Revenda
                            AND ORC.CONTATO = :Contato
                            AND ORC.NRO_ORCAMENTO = :NumeroOrcamento
                            AND ATENDE.EMPRESA = ORC.EMPRESA
                            AND ATENDE.REVENDA = ORC.REVENDA
                            AND ATENDE.CONTATO = ORC.CONTATO
                            AND CONTATO.EMPRESA = ORC.EMPRESA
                            AND CONTATO.REVENDA = ORC.REVENDA
                            AND CONTATO.CONTATO = ORC.CONTATO
                            AND CLIENTE.CLIENTE = CONTATO.CLIENTE";
            var result = DbContext.ExecuteScalar<int>(
                sql,
                new
                {
                    Empresa = infoOrcamento.InfoContato.Empresa,
                    Revenda = infoOrcamento.InfoContato.Revenda,
                    Contato = infoOrcamento.InfoContato.Contato,
                    NumeroOrcamento = infoOrcamento.NumeroOrcamento
                });
            return result;
        }

        /// <summary>
        /// Creates an autoshop quote with situation 0, with today as both quote and start date, and
        /// 'N' in FRANQUIA and ORCAMENTO_ABERTURA_OS. It then links the contact's solicitations to
        /// it. Both statements use the transaction argument rather than MinhaTransacao.
        /// </summary>
        public long CriarOrcamentoAutoshop(DadosIdentificacaoAtendimentoModel infoContato, DbTransaction transaction = null)
        {
            long numeroOrcamento = new FuncoesGerais().BuscaProximoNumero(
                infoContato.Empresa,
                infoContato.Revenda,
                "OFI_ORCAMENTO",
                "NRO_ORCAMENTO",
                1,
                "",
                0);

            string sqlOrcamento = "INSERT INTO OFI_ORCAMENTO ( EMPRESA, REVENDA, CONTATO, NRO_ORCAMENTO, DTA_ORCAMENTO, DTA_VALIDADE, SITUACAO, DTA_INICIO," +
                                                $"\n                                                FRANQUIA, ORCAMENTO_ABERTURA_OS ) " +
                                $"\n                    VALUES (:Empresa, :Revenda, :Contato, :numeroOrcamento, :dataOrcamento, :dataValidade, 0, :dataInicio, 'N', 'N') ";

            DateTime dataOrcamento = DateTime.Now.Date;

            DateTime dataInicio = DateTime.Now.Date;
            int dias = DiasValidadeOrcamento(infoContato, transaction);
            DateTime dataValidade = GerCalendario.CalculaDataValidade(
                infoContato.Empresa,
                infoContato.Revenda,
                dataOrcamento,
                dias);


            DbContext.Execute(sqlOrcamento, new
            {
                Empresa = infoContato.Empresa,
                Revenda = infoContato.Revenda,
                Contato = infoContato.Contato,
                numeroOrcamento = numeroOrcamento,
                dataOrcamento = dataOrcamento,
                dataValidade = dataValidade,
                dataInicio = dataInicio
            }, transaction);

            // The link is written after the insert, so the solicitations never point at a number
            // that has no quote row.
            AtualizarSolicitao(infoContato, numeroOrcamento, transaction);

            return numeroOrcamento;
        }

        /// <summary>
        /// Sets NRO_ORCAMENTO on every solicitation of the contact, including ones already linked
        /// to another quote.
        /// </summary>
        public void AtualizarSolicitao(DadosIdentificacaoAtendimentoModel infoContato, long numeroOrcamento, DbTransaction transaction = null)
        {
            string sql = "UPDATE OFI_SOLICITACAO SET NRO_ORCAMENTO = :numeroOrcamento WHERE " +
                            "Empresa = :Empresa AND " +
                            "REVENDA = :Revenda AND " +
                            "CONTATO = :Contato";

            DbContext.Execute(sql, new
            {
                numeroOrcamento = numeroOrcamento,
                Empresa = infoContato.Empresa,
                Revenda = infoContato.Revenda,
                Contato = infoContato.Contato
            }, transaction);
        }
              
    }

    
}
