/*
 * Cancels workshop quotes, committing or rolling back each quote's changes as a single database
 * transaction. CancelarOrcamento resolves a cancel reason, opens the transaction, and runs the
 * steps in order. It releases committed parts, clears workshop schedule entries for TOYO stores,
 * sets the quote's status with the reason, copies requested parts and services into quote records,
 * and records a post-sale contact. Each helper builds its modules from the inherited DbContext and
 * writes through the transaction it is handed. A BeltaroException from any step rolls everything
 * back and is rethrown, often with status 412. CancelarListaOrcamento filters a list and cancels
 * each remaining quote separately.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Helpers are public but expect the transaction opened by CancelarOrcamento; called on their
    /// own they write only through whatever transaction the caller passes.
    /// </summary>
    public class CancelaOrcamentoModulo : BaseModulo
    {
        #region [ CONSTRUTORES ]

        public CancelaOrcamentoModulo() : this(null) { }

        public CancelaOrcamentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion [ CONSTRUTORES ]

        #region [ MÉTODOS PÚBLICOS ]

        /// <summary>
        /// Método usado pela aplicação Web para Gravação de um registro de Cancela Orçamento.
        /// </summary>
        /// <param name="orcamento">Classe OfiConsultaOrcamentoModel</param>
        /// <returns>Retorna Operação Realizada</returns>
        public bool CancelarOrcamento(OfiConsultaOrcamentoModel orcamento, int usuario, bool chamadaExterna)
        {
            // The brand is read before the transaction opens, through a module built without the
            // shared DbContext; ProgramacaoOficinaSelrozo reads it again inside the transaction.
            string marca = new GerRevendaModulo().ObterMarca(orcamento.Empresa, orcamento.Revenda);

            int motivo;
            OfiParametroBaseModel ofiParametroBaseModel = new OfiParametroBaseModel
            {
                Empresa = orcamento.Empresa,
                Revenda = orcamento.Revenda
            };
            // The parameter record is keyed by company and store, and its fields are read below
            // without a null check.
            OfiParametroCompletoModel ofiParametroCompletoModel = new OfiParametroModulo().ObterRegistroOfiParametro(ofiParametroBaseModel);

            // The default pre-OS cancel reason wins when the parameter is 'S' or the brand is
            // Selrozo; otherwise the quote's lost-sale reason is used, and -1 stands in when either
            // is null.
            if (ofiParametroCompletoModel.UtilizaMotCancPadraoPreos == 'S' || CNPComponentes.CNPMarcas.VerificaMarca(marca, "TOYO"))
            {
                motivo = ofiParametroCompletoModel.MotivoCancPadraoPreOs ?? -1;
            }
            else
            {
                // Example: parameter 'N', a brand other than TOYO and MotivoVendaPerdida 5 give a
                // reason of 5.
                motivo = orcamento.MotivoVendaPerdida ?? -1;
            }

            // Reason resolution above runs outside this transaction; every write from here to the
            // commit goes through it.
            var dbTransaction = DbContext.BeginTrasaction();

            try
            {
                // Parts are released before anything else changes. This runs before
                // AtualizarRegistros, which throws error 2422 if PecaSolicitadaOrcamento still
                // returns a part.
                PecasComprometidas(orcamento, dbTransaction);

                ProgramacaoOficinaSelrozo(orcamento, dbTransaction);

                // The reason resolved above, possibly -1, is passed with the user id to
                // AlteraSituacaoOrcamentoVendaPerdida.
                new OfiOrcamentoModulo(DbContext).AlteraSituacaoOrcamentoVendaPerdida(orcamento.Empresa, orcamento.Revenda, orcamento.Contato,
                                                                                      orcamento.NroOrcamento, usuario, motivo, dbTransaction);

                AtualizarRegistros(orcamento, dbTransaction);

                // External callers skip the post-sale contact; internal ones record it with 0 and
                // "8" as fixed arguments.
                if (!chamadaExterna)
                {
                    GravaContatoPosVenda contatoPosVenda = new GravaContatoPosVenda(DbContext);
                    contatoPosVenda.GravaContatoPV(orcamento.Empresa, orcamento.Revenda, orcamento.Cliente, orcamento.Contato, 0, "8", dbTransaction);
                }

                // Commits only after every step succeeded. The method then returns true, so
                // callers see a failure only as an exception.
                DbContext.CommitTransaction(dbTransaction);
            }
            catch (BeltaroException ex)
            {
                // Only a BeltaroException triggers this rollback. The rethrown exception is a new
                // object that keeps the message and the status code, such as 412.
                DbContext.RollbackTransaction(dbTransaction);
                throw new BeltaroException(ex.Message, statusCode: ex.GetStatusCode());
            }

            return true;
        }

        #endregion [ MÉTODOS PÚBLICOS ]

        #region [ MÉTODOS AUXILIARES ]

        /// <summary>
        /// Makes two passes over the same part list. The first pass collects parts with situation
        /// 9. When the parameter allows more than one taxation, it also returns each part's
        /// quantity to its two-taxation record and deletes the link row. The second pass, which
        /// frees stock, runs only if no part had situation 9.
        /// </summary>
        public void PecasComprometidas(OfiConsultaOrcamentoModel orcamento, System.Data.IDbTransaction dbTransaction)
        {
            StringBuilder bufferDesc = new StringBuilder();
            // traco starts null and StringBuilder.Append of a null string adds nothing, so items A
            // and B yield "A - B" with no leading separator.
            string traco = null;

            var ofiOrcamentoMaistribModulo = new OfiOrcamentoMaistribModulo(DbContext);
            var ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);
            var ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);
            var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            var movimentaItemModulo = new MovimentaItemModulo(DbContext);
            var pecParametroModulo = new PecParametroModulo(DbContext);
            var pecPecaDuasTributacoesRepositoryModulo = new PecPecaDuasTributacoesRepositoryModulo(DbContext);

            List<PecaSolicitacaoOrcamentoModel> listaPecas = ofiPecaSolicitadaModulo.ListaPecaSolicitadaOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.NroOrcamento, '>', 1, dbTransaction);

            PecParametroBaseModel pecParametroBaseModel = new PecParametroBaseModel
            {
                Empresa = orcamento.Empresa,
                Revenda = orcamento.Revenda
            };
            PecParametroModel pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(pecParametroBaseModel, dbTransaction);
            foreach (PecaSolicitacaoOrcamentoModel peca in listaPecas)
            {
                if (peca.Situacao == 9)
                {
                    bufferDesc.Append(traco);
                    bufferDesc.Append(peca.ItemEstoquePub);

                    traco = " - ";
                }

                // The flag comes from the single parameter record loaded above, which is read
                // without a null check.
                if (pecParametroModel.PecaMaisDeUmaTributacao == 'S')
                {
                    OfiOrcamentoMaistribBaseModel ofiOrcamentoMaistri = new OfiOrcamentoMaistribBaseModel
                    {
                        Empresa = peca.Empresa,
                        Revenda = peca.Revenda,
                        Contato = peca.Contato,
                        NroOrcamento = orcamento.NroOrcamento,
                        NroSolicitacao = peca.NroSolicitacao,
                        NroLancamento = peca.NroLancamento
                    };
                    OfiOrcamentoMaistribModel ofiOrcamentoMaistribModel = ofiOrcamentoMaistribModulo.ObterRegistroOfiOrcamentoMaistrib(ofiOrcamentoMaistri, dbTransaction);
                    if (ofiOrcamentoMaistribModel != null)
                    {
						// The E-suffixed fields are read with !.Value, so a link record missing
						// any of them throws InvalidOperationException rather than a
						// BeltaroException, and CancelarOrcamento does not roll back for it.
						PecPecaDuasTributacoesModel pecDuasTributacoesModel = new PecPecaDuasTributacoesModel
						{
							Empresa = ofiOrcamentoMaistribModel.EmpresaNotaFiscalE!.Value,
							Revenda = ofiOrcamentoMaistribModel.RevendaNotaFiscalE!.Value,
							NumeroNotaFiscal = ofiOrcamentoMaistribModel.NumeroNotaFiscalE!.Value,
							SerieNotaFiscal = ofiOrcamentoMaistribModel.SerieNotaFiscalE,
							TipoTransacao = ofiOrcamentoMaistribModel.TipoTransacaoE,
							Contador = ofiOrcamentoMaistribModel.ContadorE!.Value,
							ItemEstoque = peca.ItemEstoque,
							OrdemItemNf = ofiOrcamentoMaistribModel.OrdemItemNfE!.Value,
						};
						// The part's quantity is cast to decimal and added before the link row is
						// removed.
						pecPecaDuasTributacoesRepositoryModulo.SomaQuantidadePecPecaDuasTributacoesDb(pecDuasTributacoesModel, (decimal)peca.Quantidade, dbTransaction);
                        ofiOrcamentoMaistribModulo.ExcluiRegistroOfiOrcamentoMaistrib(peca.Empresa, peca.Revenda, peca.Contato, orcamento.NroOrcamento, peca.NroLancamento, peca.NroSolicitacao, dbTransaction);
                    }
                }
            }

            // Throws if at least one part had situation 9. Two-taxation updates made by the loop
            // above are still pending in the transaction and are discarded by the caller's
            // rollback.
            if (bufferDesc.Length > 0)
            {
                throw new BeltaroException("Não é possível cancelar o orçamento.", statusCode: 412);
            }

            foreach (var peca in listaPecas)
            {
                // For each part, this deletes its pending rows and its OS links for the request
                // line, then sets the requested part's situation to 1.
                ofiPecaPendenteModulo.ExcluirPorSolicitacaoLancamento(peca.Empresa, peca.Revenda, peca.Contato, peca.NroSolicitacao, peca.NroLancamento, dbTransaction);
                OfiPecaOSModel ofiPecaSOLOSBaseModel = new OfiPecaOSModel
                {
                    Empresa = peca.Empresa,
                    Revenda = peca.Revenda,
                    Contato = peca.Contato,
                    NroSolicitacao = peca.NroSolicitacao,
                    NroLancamentoSOL = peca.NroLancamento
                };
                ofiPecaOSModulo.DeleteOfiPecaOSSolicitacao(ofiPecaSOLOSBaseModel, dbTransaction, true);
                ofiPecaSolicitadaModulo.AtualizaSituacaoOrcamento(peca.Empresa, peca.Revenda, peca.Contato, peca.NroSolicitacao, peca.NroLancamento, 1, dbTransaction);
                // Only situations 2 and 4 produce a stock movement between "ORCADA" and "OFICINA",
                // with the quantity negated; for example, 3 becomes -3.
                if ((peca.Situacao == 2) || (peca.Situacao == 4))
                {
                    movimentaItemModulo.MovimentaItem(peca.Empresa, peca.Revenda, peca.ItemEstoque, "ORCADA", "OFICINA", peca.Quantidade * -1, null, dbTransaction);
                }
                // Runs for every listed part, whatever its situation.
                AtualizaItem(peca, dbTransaction);
            }
        }

        /// <summary>
        /// Looks up the item by company, store and item code and lowers its committed quantity by
        /// the part's quantity. It does nothing when there is no record or the committed quantity
        /// is 0 or less. No lower bound is applied, so 2 committed with a quantity of 3 gives -1.
        /// </summary>
        public void AtualizaItem(PecaSolicitacaoOrcamentoModel peca, System.Data.IDbTransaction dbTransaction)
        {
            var pecItemRevendaModulo = new PecItemRevendaModulo(DbContext);

            PecItemRevendaModel pecItemRevendaModel = pecItemRevendaModulo.ObterRegistroPecItemRevenda(peca.Empresa, peca.Revenda, peca.ItemEstoque, dbTransaction);
            if ((pecItemRevendaModel != null) && (pecItemRevendaModel.QtdComprometida > 0))
            {
                // New value is the stored balance minus the part quantity, e.g. 10 committed and a
                // quantity of 3 gives 7.
                pecItemRevendaModulo.AtualizaQtdComprometida(peca.Empresa, peca.Revenda, peca.ItemEstoque, pecItemRevendaModel.QtdComprometida - peca.Quantidade, dbTransaction);
            }
        }

        /// <summary>
        /// Only Selrozo stores read the brand again inside the transaction and delete each workshop
        /// schedule entry tied to the quote's requests.
        /// </summary>
        public void ProgramacaoOficinaSelrozo(OfiConsultaOrcamentoModel orcamento, System.Data.IDbTransaction dbTransaction)
        {
            // This brand read uses the shared DbContext and the open transaction.
            var marca = new GerRevendaModulo(DbContext).ObterMarca(orcamento.Empresa, orcamento.Revenda, dbTransaction);

            if (CNPComponentes.CNPMarcas.VerificaMarca(marca, "TOYO"))
            {
                var listaOrcamentoSolicitacaoModel = new OfiOrcamentoModulo(DbContext).ListaOrcamentoSolicitacao(orcamento.Empresa, orcamento.Revenda, orcamento.NroOrcamento, dbTransaction);
                var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);

                // Makes one deletion per request line returned for the quote; an empty list leaves
                // the schedule untouched.
                foreach (ConsultaOrcamentoSolicitacaoModel solicitacao in listaOrcamentoSolicitacaoModel)
                {
                    ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(solicitacao.Empresa, solicitacao.Revenda, solicitacao.Contato, solicitacao.NroLancamento, solicitacao.NroSolicitacao, dbTransaction);
                }

            }
        }


        /// <summary>
        /// Método que realiza diversas alterações nos registros.
        /// </summary>
        /// <param name="orcamento">Orçamento a ser atualizado.</param>
        /// <param name="dbTransaction">Transaction</param>
        public void AtualizarRegistros(OfiConsultaOrcamentoModel orcamento, System.Data.IDbTransaction dbTransaction)
        {
            // Deletes payment forms, checks that no part is still returned, copies parts and then
            // services, handles the service type, and finally updates the request.
            var ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo(DbContext);
            var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            var ofiPecaOrcamentoModulo = new OfiPecaOrcamentoModulo(DbContext);
            var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
            var ofiServicoOrcamentoModulo = new OfiServicoOrcamentoModulo(DbContext);
            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);

            ofiFormaPagamentoModulo.ExcluirFormaPagamentoOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, dbTransaction);

            PecaSolicitacaoOrcamentoModel peca = ofiPecaSolicitadaModulo.PecaSolicitadaOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.NroOrcamento, dbTransaction);
            // A part still returned here aborts the cancel with error 2422 and status 412, naming
            // its ItemEstoquePub. The caller's rollback then undoes the payment-form deletion and
            // the part releases.
            if (peca != null)
            {
                throw new BeltaroException($"[Erro 2422] Orçamento não cancelado. Erro ao descomprometer o item [{peca.ItemEstoquePub}].", statusCode: 412);
            }

            // A requested part is copied into a new quote record only when ValidaOfiPecaOrcamento
            // returns false. A null Quantidade or ValUnitario becomes 0.
            foreach (DadosOfiPecaSolicitadaModel dadosOfiPecaSolicitada in ofiPecaSolicitadaModulo.ListaDadosPecaSolicitadaOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.NroOrcamento, dbTransaction))
            {
                // Situacao is read with !.Value, so a requested part without a situation throws
                // InvalidOperationException instead of a BeltaroException.
                if (!ofiPecaOrcamentoModulo.ValidaOfiPecaOrcamento(dadosOfiPecaSolicitada.Empresa, dadosOfiPecaSolicitada.Revenda, dadosOfiPecaSolicitada.Contato, dadosOfiPecaSolicitada.NroSolicitacao, dadosOfiPecaSolicitada.NroLancamento, dbTransaction))
                {
                    OfiPecaOrcamentoModel ofiPecaOrcamentoBaseModel = new OfiPecaOrcamentoModel
                    {
                        Empresa = dadosOfiPecaSolicitada.Empresa,
                        Revenda = dadosOfiPecaSolicitada.Revenda,
                        Contato = dadosOfiPecaSolicitada.Contato,
                        NroOrcamento = dadosOfiPecaSolicitada.NroOrcamento,
                        NroSolicitacao = dadosOfiPecaSolicitada.NroSolicitacao,
                        NroLancamento = dadosOfiPecaSolicitada.NroLancamento,
                        MotivoCancelamento = dadosOfiPecaSolicitada.MotivoCancelamento,
                        RevendaEstoque = dadosOfiPecaSolicitada.RevendaEstoque,
                        Romaneio = dadosOfiPecaSolicitada.Romaneio,
                        Situacao = dadosOfiPecaSolicitada.Situacao!.Value,
                        Kit = dadosOfiPecaSolicitada.Kit,
                        ItemEstoque = dadosOfiPecaSolicitada.ItemEstoque,
                        Quantidade = dadosOfiPecaSolicitada.Quantidade ?? 0,
                        QtdAlocada = dadosOfiPecaSolicitada.QtdAlocada,
                        ValUnitario = dadosOfiPecaSolicitada.ValUnitario ?? 0,
                        ValDesconto = dadosOfiPecaSolicitada.ValDesconto,
                        PerDesconto = dadosOfiPecaSolicitada.PerDesconto,
                        ValAjustado = dadosOfiPecaSolicitada.ValAjustado,
                        TipoDesconto = dadosOfiPecaSolicitada.TipoDesconto,
                        DtaSolicitacao = dadosOfiPecaSolicitada.DtaSolicitacao
                    };

                    ofiPecaOrcamentoModulo.CriaRegistroOfiPecaOrcamento(ofiPecaOrcamentoBaseModel, dbTransaction);
                }
            }

            foreach (DadosOfiServicoSolicitadoModel dadosOfiServicoSolicitado in ofiServicoSolicitadoModulo.ListaDadosServicoSolicitadoOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.NroOrcamento, dbTransaction))
            {
                // Services follow the same rule with ValidaOfiServicoOrcamento. Fields are copied
                // as-is with no defaults, and DesResumida goes into Descricao.
                if (!ofiServicoOrcamentoModulo.ValidaOfiServicoOrcamento(dadosOfiServicoSolicitado.Empresa, dadosOfiServicoSolicitado.Revenda, dadosOfiServicoSolicitado.Contato, dadosOfiServicoSolicitado.NroSolicitacao, dadosOfiServicoSolicitado.NroLancamento, dbTransaction))
                {
                    OfiServicoOrcamentoModel ofiServicoOrcamentoBaseModel = new OfiServicoOrcamentoModel
                    {
                        Empresa = dadosOfiServicoSolicitado.Empresa,
                        Revenda = dadosOfiServicoSolicitado.Revenda,
                        Contato = dadosOfiServicoSolicitado.Contato,
                        NroOrcamento = dadosOfiServicoSolicitado.NroOrcamento,
                        NroSolicitacao = dadosOfiServicoSolicitado.NroSolicitacao,
                        NroLancamento = dadosOfiServicoSolicitado.NroLancamento,
                        Situacao = dadosOfiServicoSolicitado.Situacao,
                        Especialidade = dadosOfiServicoSolicitado.Especialidade,
                        Mecanico = dadosOfiServicoSolicitado.Mecanico,
                        Kit = dadosOfiServicoSolicitado.Kit,
                        Servico = dadosOfiServicoSolicitado.Servico,
                        Quantidade = dadosOfiServicoSolicitado.Quantidade,
                        ValUnitario = dadosOfiServicoSolicitado.ValUnitario,
                        ValDesconto = dadosOfiServicoSolicitado.ValDesconto,
                        PerDesconto = dadosOfiServicoSolicitado.PerDesconto,
                        ValAjustado = dadosOfiServicoSolicitado.ValAjustado,
                        TipoDesconto = dadosOfiServicoSolicitado.TipoDesconto,
                        Agendado = dadosOfiServicoSolicitado.Agendado,
                        Descricao = dadosOfiServicoSolicitado.DesResumida
                    };

                    ofiServicoOrcamentoModulo.CriaRegistroOfiServicoOrcamento(ofiServicoOrcamentoBaseModel, dbTransaction);
                }
            }

            string retornoTipoServicoOsOrcamento = ofiSolicitacaoModulo.RetornaTipoServicoOsOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, (int)orcamento.NroOrcamento, dbTransaction);
            // The step is skipped when the returned service type is null or empty. Otherwise it is
            // converted with ToChar, and if ValidaSolicitacaoTipoServicoOrcamento returns false it
            // is passed with 0 to AtualizaExtIntGarRevPmsCancelamento.
            if (!retornoTipoServicoOsOrcamento.IsNullOrEmpty())
            {
                if (!ofiSolicitacaoModulo.ValidaSolicitacaoTipoServicoOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.NroOrcamento, retornoTipoServicoOsOrcamento.ToChar(), dbTransaction))
                {
                    ofiOrdemServicoModulo.AtualizaExtIntGarRevPmsCancelamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, 0, retornoTipoServicoOsOrcamento.ToChar(), dbTransaction);
                }
            }

            SolicitacaoConsultaOrcamentoModel solicitacao = new SolicitacaoConsultaOrcamentoModel
            {
                Empresa = orcamento.Empresa,
                Revenda = orcamento.Revenda,
                Contato = orcamento.Contato,
                NroOrcamento = orcamento.NroOrcamento
            };

            // The final update receives a model that carries only the four quote key fields.
            ofiSolicitacaoModulo.AtualizaOrcamentoSolicitacao(solicitacao, dbTransaction);
        }

        /// <summary>
        /// Cancela uma lista de orçamentos passado pelo usuário.
        /// </summary>
        public bool CancelarListaOrcamento(List<OfiConsultaOrcamentoModel> listaOrcamento, int usuario, bool chamadaExterna)
        {
            try
            {
                foreach (OfiConsultaOrcamentoModel orcamento in listaOrcamento)
                {
                    // Quotes that have an NroOs, or a Situacao of 8 or more, are skipped without
                    // error. For example, Situacao 7 with no OS is cancelled and 8 is skipped.
                    if (!orcamento.NroOs.HasValue && (orcamento.Situacao < 8))
                    {
                        // Each call opens and commits its own transaction. If a later quote fails,
                        // the earlier ones stay cancelled and the exception ends the loop.
                        CancelarOrcamento(orcamento, usuario, chamadaExterna);
                    }
                }

                // Returns true even when the list is empty or every quote was skipped.
                return true;
            }
            catch (BeltaroException e)
            {
                // Rewraps with the same message and status code; exceptions of other types pass
                // through unchanged.
                throw new BeltaroException(e.Message, statusCode: e.GetStatusCode());
            }
        }

        #endregion [ MÉTODOS AUXILIARES ]
    }
}
