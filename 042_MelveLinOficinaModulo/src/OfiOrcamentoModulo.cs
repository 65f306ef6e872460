/*
 * Builds and reads workshop budgets (orcamentos) for a customer contact, and copies the parts and
 * services asked for on that contact's solicitations into budget rows.
 * ValorTotalOrcamentoPorContato gets a budget number from the solicitation, adds its part and
 * service totals, and falls back to the service-release values when both totals are null.
 * EspelhaSolicitacaoParaOrcamento inserts the solicited parts and services into the budget tables,
 * either in the caller's transaction or in one it opens itself. Other methods read budget headers
 * and record the approval flag. GravaPecasRejeitadas moves unapproved parts out of the
 * solicitation and adds approved parts' discounts to instance fields that persist across calls.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrcamentoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with a null context, then sets the discount
        /// accumulators and removal lists again to the same starting values.
        /// </summary>
        public OfiOrcamentoModulo() : this(null)
        {
            this.ValorDescontoPeca = 0.00M;
            this.PercentualDescontoPeca = 0.00M;
            this.PecasRemovidas = new List<PecasOrcamentoModel>();
            this.ServicosRemovidos = new List<ServicosOrcamentoModel>();
        }

        #region Modulos
        /// <summary>
        /// Helper modules are built with their parameterless constructors, so this instance's
        /// DbContext is not passed to them.
        /// </summary>
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
        private readonly MovimentaItemModulo movimentaItemModulo = new MovimentaItemModulo();
        private readonly RenParametroModulo renParametroModulo = new RenParametroModulo();
        private readonly OfiPecaSolicitadaModulo pecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
        private readonly CumPartnetModulo cumPartnetModulo = new CumPartnetModulo();
        private readonly CumCumpasModulo cumCumpasModulo = new CumCumpasModulo();
        #endregion

        #region SQLS
        /// <summary>
        /// Column list with no SELECT keyword, spliced into queries after "Select". A cancelled
        /// budget (SITUACAO 8) keeps 8 even if approved. Otherwise APROVADO 'S' maps to 9, and any
        /// other row keeps its stored situation. For example, SITUACAO 2 with APROVADO 'S' gives
        /// Situacao 9, SituacaoReal 2 and "Aprovado", while SITUACAO 8 with APROVADO 'S' gives 8
        /// and "Cancelado".
        /// </summary>
        const string SQL_SELECT = @"
											OO.EMPRESA Empresa,
											OO.REVENDA Revenda,
											OO.CONTATO Contato,
											OO.NRO_ORCAMENTO Orcamento,
											OO.DTA_ORCAMENTO DataOrcamento,
											OO.DTA_VALIDADE DataValidade,
											OO.DTA_INICIO DataInicio,
											OO.DTA_FINAL DataFim,
											CASE
												WHEN OO.SITUACAO = 8 Then 8
												WHEN OO.APROVADO = 'S' Then 9
												ELSE OO.SITUACAO
											END Situacao,
											OO.SITUACAO SituacaoReal,
											CASE
												WHEN OO.SITUACAO = 8 Then 'Cancelado'
												WHEN OO.APROVADO = 'S' Then 'Aprovado'
												ELSE 'Aberto'
											END SituacaoDescricao,
											OO.PER_DESCONTO_PECA as PercentualDescontoPeca,
											OO.VAL_DESCONTO_PECA as ValorDescontoPeca,
											OO.PER_DESCONTO_MO as PercentualDescontoServico,
											OO.VAL_DESCONTO_MO as ValorDescontoServico,
											OO.FRANQUIA,
											OO.VAL_FRANQUIA ValorFranquia,
											OO.FORMA_PAGAMENTO,
											OO.APROVADO,
											OO.APROVACAO,
											OO.APROVADO_CLIENTE AprovadoCliente";
        #endregion

        #region Atributos
        /// <summary>
        /// Created only by the context constructor, from the context the base class holds after
        /// construction.
        /// </summary>
        private FuncoesGerais funcoesGerais;
        /// <summary>
        /// Running sum of PerDesconto over approved parts seen by GravaPecasRejeitadas. Nothing
        /// here resets it, so a second call adds to the first: two approved parts at 5 and 10 give
        /// 15.
        /// </summary>
        private decimal PercentualDescontoPeca;
        /// <summary>
        /// Running sum of ValDesconto over approved parts, accumulated the same way as the
        /// percentage.
        /// </summary>
        private decimal ValorDescontoPeca;
        /// <summary>
        /// Unapproved parts that GravaPecasRejeitadas deleted from the solicitation, kept on the
        /// instance after they leave the caller's list.
        /// </summary>
        private List<PecasOrcamentoModel> PecasRemovidas;
        /// <summary>
        /// Initialized empty here and not filled by any code in this file.
        /// </summary>
        private List<ServicosOrcamentoModel> ServicosRemovidos;
        #endregion

        #region Consulta

        /// <summary>
        /// Starts both discount sums at zero and both removal lists empty, then builds
        /// funcoesGerais after the base constructor has stored the context.
        /// </summary>
        public OfiOrcamentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            this.ValorDescontoPeca = 0.00M;
            this.PercentualDescontoPeca = 0.00M;
            this.PecasRemovidas = new List<PecasOrcamentoModel>();
            this.ServicosRemovidos = new List<ServicosOrcamentoModel>();
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// Returns one total for the contact plus the list of budget numbers used, which holds the
        /// single number read from the solicitation.
        /// </summary>
        public OfiValorOrcamentoDoContatoModel ValorTotalOrcamentoPorContato(int Empresa, int Revenda, long Contato, DbTransaction transaction = null)
        {
            List<string> nrOrcamentos = new List<string>();
            // The budget number is converted to a string because the part and service total
            // queries take it as text.
            string nrOrcamento = new ManipulaOrcamentoModulo().BuscaNroOrcamentoSolicitacao(Empresa, Revenda, Contato).ToString();
            nrOrcamentos.Add(nrOrcamento);
            OfiPecaOrcamentoModulo ofiPecaOrcamentoModulo = new OfiPecaOrcamentoModulo(DbContext);
            decimal? valorTotalPecas = ofiPecaOrcamentoModulo.ValorTotalPecasOrcamento(Empresa, Revenda, nrOrcamento, transaction);
            var atendimento = this.ofiAtendimentoModulo.ObterAtendimento(Empresa, Revenda, Contato);
            decimal? valorTotalServicos = 0;
            // For an internal service the service total stays 0, not null, so only parts count
            // toward the budget.
            if (atendimento.ServicoInterno != "S")
            {
                OfiServicoOrcamentoModulo ofiServicoOrcamentoModulo = new OfiServicoOrcamentoModulo(DbContext);
                valorTotalServicos = ofiServicoOrcamentoModulo.ValorTotalServicosOrcamento(Empresa, Revenda, nrOrcamento, transaction);
            }

            // Both totals null means neither query returned a value; the release-module values are
            // used instead. An internal service sets services to 0, so this branch is reached only
            // for non-internal services.
            if (valorTotalPecas == null && valorTotalServicos == null)
            {
                OfiLiberaAtendimentoModulo ofiLiberaAtendimentoModulo = new OfiLiberaAtendimentoModulo(DbContext);
                ValorTotalAuxiliarModel valorAtendimento = ofiLiberaAtendimentoModulo.BuscaValorAtendimento(Empresa, Revenda, Contato, transaction);
                valorTotalPecas = valorAtendimento.ValorTotalPecas;
                valorTotalServicos = valorAtendimento.ValorTotalServicos;
            }
            else
            {
                // When the totals came from the budget tables, parts that the zero-stock parameter
                // covers are added on top.
                valorTotalPecas = SomaEstoqueZeroAutoshop(Empresa, Revenda, Contato, valorTotalPecas, transaction);
            }

            // Each part is passed through Arredonda(2) before adding, with nulls as 0. For
            // example, parts 120.50 and services null give 120.50.
            return new OfiValorOrcamentoDoContatoModel
            {
                ValorTotal = (valorTotalPecas ?? 0).Arredonda(2) + (valorTotalServicos ?? 0).Arredonda(2),
                NumerosOrcamento = nrOrcamentos
            };
        }

        /// <summary>
        /// Returns the parts total unchanged when the zero-stock parameter is off. When it is on, a
        /// null total becomes 0 before the extra sum is added, so the result is then never null.
        /// </summary>
        private decimal? SomaEstoqueZeroAutoshop(int empresa, int revenda, long contato, decimal? valorPecas, DbTransaction transaction = null)
        {
            if (new OfiParametroModulo().ObterAutoshopEstoqueZero(empresa, revenda))
            {
                var valorTotalPecasEstoqueZero = valorPecas ?? 0;

                // Sums quantity times unit price minus discount over solicited parts with SITUACAO
                // 4, which are the rows EspelhaSolicitacaoParaOrcamento skips when copying parts.
                // For example, 2 × 50.00 − 10.00 adds 90.00.
                string sql = @" SELECT SUM((OPS.QUANTIDADE ) * OPS.VAL_UNITARIO - (coalesce(OPS.VAL_DESCONTO,0))) VALOR
                          FROM OFI_PECA_SOLICITADA OPS
                          WHERE OPS.EMPRESA = :empresa
                          AND OPS.REVENDA = :revenda
                          AND OPS.CONTATO = :contato
                          AND OPS.SITUACAO = 4";

                var sqlQuery = DbContext.ExecuteScalar<decimal?>(sql, new
                {
                    empresa,
                    revenda,
                    contato
                }, transaction);

                // SUM returns NULL when no rows match, and in that case nothing is added.
                if (sqlQuery != null)
                    valorTotalPecasEstoqueZero += sqlQuery ?? 0;

                return valorTotalPecasEstoqueZero;
            }
            else
            {
                return valorPecas;
            }
        }

        /// <summary>
        /// Does nothing when NroOrcamento is zero or negative. Only solicitations whose
        /// OFI_SOLICITACAO row already points at this budget number are copied.
        /// </summary>
        public void EspelhaSolicitacaoParaOrcamento(int Empresa, int Revenda, long Contato, long NroOrcamento = 0, DbTransaction dbTransaction = null)
        {
            if (NroOrcamento > 0)
            {
                bool transacaoLocal = false;

                // With no caller transaction this method opens one and owns the commit and
                // rollback. When a transaction is passed in, transacaoLocal becomes true and the
                // caller keeps control of it.
                if (dbTransaction == null)
                {
                    dbTransaction = DbContext.BeginTrasaction();
                }
                else
                {
                    transacaoLocal = true;
                }

                try
                {
                    // The NOT EXISTS check matches on solicitation, launch, budget and stock item,
                    // so running this again inserts only parts not yet copied. Parts with SITUACAO
                    // 4 are excluded, and every other column is copied as is.
                    string SQL_INSERT = @"INSERT INTO OFI_PECA_ORCAMENTO
									(EMPRESA,
									REVENDA,
									CONTATO,
									NRO_ORCAMENTO,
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
									DESCRICAO,
									APROVACAO) 
								SELECT
								OPS.EMPRESA,
								OPS.REVENDA,
								OPS.CONTATO,
								:NroOrcamento,
								OPS.NRO_SOLICITACAO,
								OPS.NRO_LANCAMENTO,
								OPS.MOTIVO_CANCELAMENTO,
								OPS.REVENDA_ESTOQUE,
								OPS.ROMANEIO,
								OPS.SITUACAO,
								OPS.KIT,
								OPS.ITEM_ESTOQUE,
								OPS.QUANTIDADE,
								OPS.QTD_ALOCADA,
								OPS.VAL_UNITARIO,
								OPS.VAL_DESCONTO,
								OPS.PER_DESCONTO,
								OPS.VAL_AJUSTADO,
								OPS.TIPO_DESCONTO,
								OPS.DTA_SOLICITACAO,
								OPS.DESCRICAO,
								OPS.APROVACAO
								FROM OFI_PECA_SOLICITADA OPS
								INNER JOIN OFI_SOLICITACAO OS on (OS.EMPRESA = OPS.EMPRESA and OS.REVENDA = OPS.REVENDA and OS.CONTATO = OPS.CONTATO and OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and OS.NRO_ORCAMENTO = :NroOrcamento)
								WHERE 
									OPS.EMPRESA = :Empresa
									AND OPS.REVENDA = :Revenda
									AND OPS.CONTATO = :Contato
									AND NOT EXISTS(SELECT 1 FROM OFI_PECA_ORCAMENTO OPO 
													WHERE OPO.EMPRESA = :Empresa
														AND OPO.REVENDA = :Revenda
														AND OPO.CONTATO = :Contato
														AND OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO
														AND OPO.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO
														AND OPO.NRO_ORCAMENTO = :NroOrcamento
														AND OPO.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                                    AND OPS.SITUACAO != 4";

                    // Parts and services share the same transaction, so a failure in the service
                    // insert also undoes the part insert when this method owns the transaction.
                    DbContext.Execute(SQL_INSERT, new { Empresa, Revenda, Contato, NroOrcamento }, dbTransaction);

                    // Services are inserted with SITUACAO fixed at 2 rather than copied.
                    // Duplicates are skipped by solicitation, launch, budget and service code.
                    string SQL_INSERT2 = @"INSERT INTO OFI_SERVICO_ORCAMENTO
                                                (EMPRESA,
                                                 REVENDA,
                                                 CONTATO,
                                                 SERVICO,
                                                 NRO_ORCAMENTO,
                                                 NRO_SOLICITACAO,
                                                 NRO_LANCAMENTO,
                                                 SITUACAO,
                                                 QUANTIDADE,
                                                 VAL_UNITARIO,
                                                 VAL_DESCONTO,
                  								 PER_DESCONTO,
									             TIPO_DESCONTO,
                                                 AGENDADO,
                                                 MECANICO,
                                                 DESCRICAO
									            ) 
									     SELECT 
									            OSS.EMPRESA, 
									            OSS.REVENDA, 
									            OSS.CONTATO, 
									            OSS.SERVICO, 
									            :NroOrcamento, 
									            OSS.NRO_SOLICITACAO, 
									            OSS.NRO_LANCAMENTO, 
									            2, 
									            OSS.QUANTIDADE, 
									            OSS.VAL_UNITARIO, 
									            OSS.VAL_DESCONTO,
									            OSS.PER_DESCONTO,
									            OSS.TIPO_DESCONTO,
									            OSS.AGENDADO,
									            OSS.MECANICO,
									            OSS.DESCRICAO
									       FROM OFI_SERVICO_SOLICITADO OSS 
									      INNER JOIN OFI_SOLICITACAO OS on (OS.EMPRESA = OSS.EMPRESA and OS.REVENDA = OSS.REVENDA and OS.CONTATO = OSS.CONTATO and OS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO and OS.NRO_ORCAMENTO = :NroOrcamento)
								          WHERE OSS.EMPRESA = :Empresa
									        AND OSS.REVENDA = :Revenda
									        AND OSS.CONTATO = :Contato
									        AND NOT EXISTS( SELECT OSO.NRO_ORCAMENTO
                                                              FROM OFI_SERVICO_ORCAMENTO OSO 
										                     WHERE OSO.EMPRESA = :Empresa
														   AND OSO.REVENDA = :Revenda
														   AND OSO.CONTATO = :Contato
														   AND OSO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
														   AND OSO.NRO_LANCAMENTO = OSS.NRO_LANCAMENTO
														   AND OSO.NRO_ORCAMENTO = :NroOrcamento
														   AND OSO.SERVICO= OSS.SERVICO)";

                    DbContext.Execute(SQL_INSERT2, new { Empresa, Revenda, Contato, NroOrcamento }, dbTransaction);

                    // Commit and rollback take no transaction argument, so they act on the
                    // transaction the context itself tracks.
                    if (!transacaoLocal)
                    {
                        DbContext.CommitTransaction();
                    }
                }
                catch (Exception)
                {
                    // The exception is rethrown in every case. Rollback happens only when this
                    // method began the transaction.
                    if (!transacaoLocal)
                    {
                        DbContext.RollbackTransaction();
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Goes through Conexao.GetInstance() rather than DbContext and takes no transaction
        /// argument.
        /// </summary>
        public void GravaAprovacaoOrcamento(int empresa, int revenda, long contato, int nroOrcamento, long? nroAprovacao, char aprovado)
        {
            // The values are written directly into the statement text. APROVACAO is set only when
            // nroAprovacao has a value: 15 with 'S' gives "APROVACAO = 15, APROVADO = 'S'", and
            // null gives only "APROVADO = 'S'".
            string SQL_UPDATE = $@"
							UPDATE 
								OFI_ORCAMENTO
							SET
								{(nroAprovacao != null ? $"APROVACAO = {nroAprovacao}," : "")}
								APROVADO = '{aprovado}'								
							WHERE
								EMPRESA		  = {empresa}
							AND REVENDA		  = {revenda}
							AND CONTATO		  = {contato}
							AND NRO_ORCAMENTO = {nroOrcamento}
							";
            Conexao.GetInstance().ManipulasiData(SQL_UPDATE);
        }
        /// <summary>
        /// Lists the contact's budgets except cancelled ones (SITUACAO 8), using the shared column
        /// list.
        /// </summary>
        public List<OfiOrcamentoModel> ObterLista(int pEmpresa, int pRevenda, long pContato, bool pFiltraFranquia = true)
        {
            string SQLWHERE = string.Empty;
            if (pFiltraFranquia)
            {
                // Under SQL comparison rules, "<> 'S'" also drops rows whose FRANQUIA is NULL, not
                // only franchise rows.
                SQLWHERE = " AND OO.FRANQUIA <> 'S'";
            }
            string SQL = $@" Select	{SQL_SELECT}
										FROM
											OFI_ORCAMENTO OO
										WHERE OO.EMPRESA = :Empresa
											AND OO.REVENDA = :Revenda
											AND OO.CONTATO = :Contato
											AND OO.SITUACAO <> 8
											{SQLWHERE}";

            return DbContext.ObterLista<OfiOrcamentoModel>(SQL, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato });
        }

        /// <summary>
        /// Returns one budget by number, cancelled ones included, with the same columns and status
        /// mapping as SQL_SELECT written out inline. The caller's transaction is passed through.
        /// </summary>
        public OfiOrcamentoModel Obter(int pEmpresa, int pRevenda, long pContato, int pOrcamento, IDbTransaction transaction = null)
        {
            string SQL = $@" Select	
										OO.EMPRESA Empresa,
										OO.REVENDA Revenda,
										OO.CONTATO Contato,
										OO.NRO_ORCAMENTO Orcamento,
										OO.DTA_ORCAMENTO DataOrcamento,
										OO.DTA_VALIDADE DataValidade,
										OO.DTA_INICIO DataInicio,
										OO.DTA_FINAL DataFim,
										CASE
											WHEN OO.SITUACAO = 8 Then 8
											WHEN OO.APROVADO = 'S' Then 9
											ELSE OO.SITUACAO
										END Situacao,
										OO.SITUACAO SituacaoReal,
										CASE
											WHEN OO.SITUACAO = 8 Then 'Cancelado'
											WHEN OO.APROVADO = 'S' Then 'Aprovado'
											ELSE 'Aberto'
										END SituacaoDescricao,
										OO.PER_DESCONTO_PECA as PercentualDescontoPeca,
										OO.VAL_DESCONTO_PECA as ValorDescontoPeca,
										OO.PER_DESCONTO_MO as PercentualDescontoServico,
										OO.VAL_DESCONTO_MO as ValorDescontoServico,
										OO.FRANQUIA,
										OO.VAL_FRANQUIA ValorFranquia,
										OO.FORMA_PAGAMENTO,
										OO.APROVADO,
										OO.APROVACAO,
										OO.APROVADO_CLIENTE AprovadoCliente
									FROM
										OFI_ORCAMENTO OO
									WHERE OO.EMPRESA = :Empresa
										AND OO.REVENDA = :Revenda
										AND OO.CONTATO = :Contato
										AND OO.NRO_ORCAMENTO = :Orcamento";

            return DbContext.Obter<OfiOrcamentoModel>(SQL, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, Orcamento = pOrcamento }, transaction);
        }

        /// <summary>
        /// Returns true only when both checks find a budget. The second check adds the condition
        /// that APROVADO is null or 'N' to the first one's filter, so the result follows the second
        /// check. Both require a non-cancelled solicitation linked to the budget.
        /// </summary>
        public bool ConsultaOrcamentoNaoAprovado(int pEmpresa, int pRevenda, long pContato)
        {
            object parametros = new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato
            };

            // MontaSQLTop is given the database kind from IsOracle, so it can shape the single-row
            // subquery for that engine.
            return ExisteRegistro("OFI_ORCAMENTO OO",
                @"EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato
                                    and exists (" + CNPUtils.MontaSQLTop(@"1 From OFI_SOLICITACAO OS 
                                                                               Where OO.EMPRESA = OS.EMPRESA
                                                                                        and OO.REVENDA = OS.REVENDA
                                                                                        and OO.CONTATO = OS.CONTATO
                                                                                        and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO
                                                                                        and OS.SITUACAO <> 8", this.DbContext.IsOracle()) + ")",
                        parametros) &&
                                    ExisteRegistro("OFI_ORCAMENTO OO",
                @"EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato
                                    and exists (" + CNPUtils.MontaSQLTop(@"1 From OFI_SOLICITACAO OS 
                                                                               Where OO.EMPRESA = OS.EMPRESA
                                                                                        and OO.REVENDA = OS.REVENDA
                                                                                        and OO.CONTATO = OS.CONTATO
                                                                                        and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO
                                                                                        and OS.SITUACAO <> 8", this.DbContext.IsOracle()) + ")" +
                                                                        " and (APROVADO is null or APROVADO = 'N')",
                        parametros);
        }
        /// <summary>
        /// Filters by company, branch and budget number only, with no contact. Returns true when
        /// the stored SITUACAO is 1 or more.
        /// </summary>
        public bool isOrcamentoExisteOuComprometido(int pEmpresa, int pRevenda, int pOrcamento)
        {
            string SQL = "Select SITUACAO From OFI_ORCAMENTO Where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_ORCAMENTO = :Orcamento";

            return this.DbContext.ObterScalar<int>(SQL, new { Empresa = pEmpresa, Revenda = pRevenda, Orcamento = pOrcamento }) >= 1;
        }

        /// <summary>
        /// Splits the given parts by approval. Unapproved parts are moved out of the solicitation
        /// and recorded, while approved parts only add their discounts to the instance sums.
        /// </summary>
        private void GravaPecasRejeitadas(List<PecasOrcamentoModel> pecas, int pNroOrcamento, IDbTransaction transaction = null)
        {
            OfiPecaOrcamentoModulo ofiPecaOrcamentoModulo = new OfiPecaOrcamentoModulo(this.DbContext);
            OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(this.DbContext);
            OfiPecaSolicitadaExclModulo ofiPecaSolicitadaExclModulo = new OfiPecaSolicitadaExclModulo(this.DbContext);

            foreach (PecasOrcamentoModel item in pecas)
            {
                // For an unapproved part, the budget row is inserted and the exclusion record
                // written before the solicited part is deleted. The deletion therefore happens
                // only after both inserts have run, all within the given transaction.
                if (!item.Aprovado)
                {
                    ofiPecaOrcamentoModulo.Insere(item.Empresa, item.Revenda, item.Contato, item.NroSolicitacao, item.NroLancamento, pNroOrcamento, transaction);
                    ofiPecaSolicitadaExclModulo.Insere(item.Empresa, item.Revenda, item.Contato, item.NroSolicitacao, item.NroLancamento, transaction);
                    ofiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(item, transaction);
                    this.PecasRemovidas.Add(item);
                }
                else
                {
                    // A missing discount counts as 0 through GetValueOrDefault.
                    this.ValorDescontoPeca += item.ValDesconto.GetValueOrDefault();
                    this.PercentualDescontoPeca += item.PerDesconto.GetValueOrDefault();
                }
            }

            // Modifies the caller's list in place, removing each entry the MathPecaRemovida
            // predicate matches.
            pecas.RemoveAll(MathPecaRemovida);
        }
        #endregion
    }
}
