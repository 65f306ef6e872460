/*
 * Handles three operations on workshop requests: moving rejected budget lines back into a request,
 * flipping a request's express-revision flag, and deleting the requests stored at the next two
 * numbers after a given one. Each method works the same way with transactions. When the caller
 * passes no transaction, the method opens one, commits on success, and rolls back and rethrows on
 * any exception. When the caller passes a transaction, the method uses it and leaves commit and
 * rollback to the caller. All reads and writes go through the class's module fields, such as
 * ofiSolicitacaoModulo and ofiServicoOrcamentoModulo.
 */
using System;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Moves each listed budget line (service or part) into the request as a new line, deletes
        /// the budget line, and saves the request's advanced line counter. All checks run before
        /// any transaction is opened, so a rejected call starts none.
        /// </summary>
        public void InserirLancamentosRejeitados(OfiSolicitacaoItensRejeitadosModel request, DbTransaction dbTransaction)
        {
            // Function 97 is the permission checked for the calling user.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 97))
                throw new BeltaroException("Usuário não possui permissão para incluir itens em um orçamento que não possui Ordem de Serviço. Função (97).");

            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, dbTransaction);

            if (solicitacao == null)
                throw new BeltaroException("Solicitação não encontrada.");

            // A positive NroOrcamento means the request is already tied to a budget; zero or
            // negative passes.
            if (solicitacao.NroOrcamento > 0)
                throw new BeltaroException($"Itens rejeitados só podem retornar em uma solicitação não vinculada a um orçamento. \r\nUm orçamento complementar deve ser aberto com estes itens retornados.");

            // A positive number means a service order already exists for this contact.
            var nroOs = ofiOrdemServicoModulo.ObterNroOs(request.Empresa, request.Revenda, request.Contato);

            if (nroOs > 0)
                throw new BeltaroException("Ordem de Serviço já aberta");

            // Only null is rejected; an empty list passes, the loop does nothing, and an owned
            // transaction is committed with no changes.
            if (request.ItensRejeitados == null)
                throw new BeltaroException($"Informação obrigatória não enviada: [{"Lista de Itens Rejeitados"}].");

            // transacao records whether this method owns the transaction, so that only an owner
            // commits or rolls back.
            bool transacao = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacao = true;
            }

            try
            {
                foreach (var item in request.ItensRejeitados)
                {
                    // Re-read on every iteration so ProximoServico and BrirazoPeca reflect the
                    // increment saved at the end of the previous item; otherwise two returned
                    // items would get the same release number.
                    solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, dbTransaction);

                    // Only "S" selects the service branch; any other value, null included, is
                    // treated as a part.
                    if (item.Tipo == "S")
                    {
                        // The item's own keys (budget, request and line numbers) find the budget
                        // line to copy.
                        var orcamentoServico = ofiServicoOrcamentoModulo.ObterOfiServicoOrcamento(request.Empresa,
                                                                          request.Revenda, request.Contato,
                                                                          item.NroOrcamento, item.NroSolicitacao, item.NroLancamento,
                                                                          dbTransaction);

                        // Every field is copied from the budget line except the request and line
                        // numbers, which come from the target request. Example: with
                        // ProximoServico at 5, the new line gets number 5 and the counter is saved
                        // as 6.
                        var solicitacaoServico = new OfiServicoSolicitadoModel
                        {
                            Empresa = orcamentoServico.Empresa,
                            Revenda = orcamentoServico.Revenda,
                            Contato = orcamentoServico.Contato,
                            NroSolicitacao = solicitacao.NroSolicitacao,
                            NroLancamento = solicitacao.ProximoServico,
                            Situacao = orcamentoServico.Situacao,
                            Especialidade = orcamentoServico.Especialidade,
                            Mecanico = orcamentoServico.Mecanico,
                            Kit = orcamentoServico.Kit,
                            Servico = orcamentoServico.Servico,
                            Quantidade = orcamentoServico.Quantidade,
                            ValUnitario = orcamentoServico.ValUnitario,
                            ValDesconto = orcamentoServico.ValDesconto,
                            PerDesconto = orcamentoServico.PerDesconto,
                            ValAjustado = orcamentoServico.ValAjustado,
                            TipoDesconto = orcamentoServico.TipoDesconto,
                            Agendado = orcamentoServico.Agendado,
                            Descricao = orcamentoServico.Descricao
                        };

                        ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(solicitacaoServico, dbTransaction);

                        // The delete model carries only the key fields, taken from the request and
                        // the item's original numbers, not the values copied above.
                        var orcamentoServicoParaExcluir = new OfiServicoSolicitadoModel
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            NroSolicitacao = item.NroSolicitacao,
                            NroLancamento = item.NroLancamento
                        };
                        ofiServicoOrcamentoModulo.DeletaOfiServicoOrcamento(orcamentoServicoParaExcluir, dbTransaction);

                        // The incremented counter is persisted by AlteraRegistroOfiSolicitacao at
                        // the end of the iteration.
                        solicitacao.ProximoServico++;
                    }
                    else
                    {
                        // Same flow as the service branch, but for parts; it uses BrirazoPeca as
                        // the line counter.
                        var orcamentoPeca = ofiPecaOrcamentoModulo.ObterOfiPecaOrcamento(request.Empresa,
                                                                      request.Revenda, request.Contato,
                                                                      item.NroOrcamento, item.NroSolicitacao, item.NroLancamento,
                                                                      dbTransaction);

                        // Stock and allocation fields (RevendaEstoque, Romaneio, QtdAlocada) and
                        // the request date are carried over unchanged.
                        var solicitacaoPeca = new OfiPecaSolicitadaModel
                        {
                            Empresa = orcamentoPeca.Empresa,
                            Revenda = orcamentoPeca.Revenda,
                            Contato = orcamentoPeca.Contato,
                            NroSolicitacao = solicitacao.NroSolicitacao,
                            NroLancamento = solicitacao.BrirazoPeca,
                            MotivoCancelamento = orcamentoPeca.MotivoCancelamento,
                            RevendaEstoque = orcamentoPeca.RevendaEstoque,
                            Romaneio = orcamentoPeca.Romaneio,
                            Situacao = orcamentoPeca.Situacao,
                            Kit = orcamentoPeca.Kit,
                            ItemEstoque = orcamentoPeca.ItemEstoque,
                            Quantidade = orcamentoPeca.Quantidade,
                            QtdAlocada = orcamentoPeca.QtdAlocada,
                            ValUnitario = orcamentoPeca.ValUnitario,
                            ValDesconto = orcamentoPeca.ValDesconto,
                            PerDesconto = orcamentoPeca.PerDesconto,
                            ValAjustado = orcamentoPeca.ValAjustado,
                            TipoDesconto = orcamentoPeca.TipoDesconto,
                            DtaSolicitacao = orcamentoPeca.DtaSolicitacao,
                            Descricao = orcamentoPeca.Descricao
                        };

                        ofiPecaSolicitadaModulo.InserirOfiPecaSolicitada(solicitacaoPeca, dbTransaction);

                        var orcamentoPecaParaExcluir = new OfiPecaSolicitadaModel
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            NroSolicitacao = item.NroSolicitacao,
                            NroLancamento = item.NroLancamento
                        };
                        ofiPecaOrcamentoModulo.ExcluiOfiPecaOrcamento(orcamentoPecaParaExcluir, dbTransaction);

                        solicitacao.BrirazoPeca++;
                    }

                    // Saves the advanced counter for each item, which the next iteration's re-read
                    // depends on.
                    ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(solicitacao, dbTransaction);
                }

                // When the caller supplied the transaction, nothing is committed here, and the
                // caller decides the outcome of all items together.
                if (transacao) DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                if (transacao) DbContext.RollbackTransaction();
                // A bare throw rethrows the original exception with its stack trace after the
                // rollback.
                throw;
            }

        }

        /// <summary>
        /// Flips the request's express-revision flag and returns a message describing the new
        /// state. It only works for the brand checked on the next line.
        /// </summary>
        public string AtualizarRevisaoExpressa(OfiSolicitacaoPadraoModel request, DbTransaction dbTransaction = null)
        {
            // The brand of the company and dealership is read and compared with "TOYO"; any other
            // brand is refused before a transaction is opened.
            if (!CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda), "TOYO"))
                throw new BeltaroException(string.Format("Funcionalidade específica da(s) marca(s): [{0}]", "TOYO"));

            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, dbTransaction);

            if (solicitacao == null)
                throw new BeltaroException("Solicitação não encontrada.");

            string retorno = "";
            bool transacao = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacao = true;
            }

            try
            {
                // Only 'N' becomes 'S'; any other stored value, 'S' included, becomes 'N'.
                char revisaoExpressa = solicitacao.RevisaoExpressa == 'N' ? 'S' : 'N';

                // The message describes the flag value being written, not the value that was
                // stored before.
                retorno = revisaoExpressa == 'S' ? "É Revisão Expressa" : "Não é Revisão Expressa";

                // Only the flag is written, using the key fields from the request and not the
                // loaded object.
                ofiSolicitacaoModulo.AltualizarRevisaoExpressa(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, revisaoExpressa, dbTransaction);

                if (transacao) DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                if (transacao) DbContext.RollbackTransaction();
                throw;
            }

            // The message is returned only after the write succeeded; on failure the exception
            // propagates instead.
            return retorno;
        }

        /// <summary>
        /// Deletes the companion requests at nroSolicitacao + 1 and nroSolicitacao + 2 when each
        /// matches its own test. The request at nroSolicitacao itself is left as is. Example: for
        /// 7, request 8 is deleted if its ReclamacaoGwm is "7", and request 9 if its description
        /// contains the marker text.
        /// </summary>
        public void ExcluirSolicitacaoCccFord(int empresa, int revenda, long contato, int nroSolicitacao, DbTransaction dbTransaction = null)
        {
            bool transacao = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacao = true;
            }

            try
            {
                OfiSolicitacaoModel solicitacao;

                // This lookup passes no transaction, unlike the delete below.
                solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(empresa, revenda, contato, nroSolicitacao + 1);

                // If no request exists at that number, the null-conditional yields null, the
                // comparison is false, and nothing is deleted.
                if (solicitacao?.ReclamacaoGwm == nroSolicitacao.ToString())
                {
                    // Only the key fields are set, which is enough to identify the row to delete.
                    var solicitacaoKexcluir = new OfiSolicitacaoModel
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        NroSolicitacao = nroSolicitacao + 1
                    };

                    ofiSolicitacaoModulo.ExcluiOfiSolicitacao(solicitacaoKexcluir, dbTransaction);
                }

                // The second companion is checked on its own test, whether or not the first one
                // was deleted.
                solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(empresa, revenda, contato, nroSolicitacao + 2);

                // The == true comparison treats a missing request or a null description as no
                // match.
                if (solicitacao?.DesSolicitacao?.Contains("SG PADRÃO/EXEMPLO:") == true)
                {
                    var solicitacaoKexcluir = new OfiSolicitacaoModel
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        NroSolicitacao = nroSolicitacao + 2
                    };

                    ofiSolicitacaoModulo.ExcluiOfiSolicitacao(solicitacaoKexcluir, dbTransaction);
                }

                // The deletes are committed only when this method opened the transaction.
                if (transacao) DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                if (transacao) DbContext.RollbackTransaction();
                throw;
            }
        }
    }
}
