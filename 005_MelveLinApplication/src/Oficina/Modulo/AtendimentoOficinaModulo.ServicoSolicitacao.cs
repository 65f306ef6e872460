/*
 * Removes and moves the services attached to a workshop service request, each inside one database
 * transaction. ExcluirOfiServicoSolicitado asks for confirmation and checks permission, kit
 * membership and state. It then deletes the schedule, writes a log, records the exclusion, may
 * drop the linked OS service and finally deletes the row; ExcluirServicoPorSolicitacao runs it for
 * every service of a request. TrocarServicoSolicitacao reprices one service for the destination
 * request and moves it there under that request's next launch number, and
 * TrocarTodosServicosSolicitacao repeats that for every service. Each method begins and finishes a
 * transaction only when the caller passed none, so the batch methods hand theirs to the per-item
 * calls and one failure undoes the whole batch.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <inheritdoc cref="IAtendimentoOficinaModulo"/>
    public partial class AtendimentoOficinaModulo : Infra.Modulos.BaseModulo, IAtendimentoOficinaModulo
    {
        /// <inheritdoc cref="IAtendimentoOficinaModulo.ExcluirOfiServicoSolicitado(OfiServicoSolicitadoExcModel, IDbTransaction, int?)"/>
        public void ExcluirOfiServicoSolicitado(OfiServicoSolicitadoExcModel registro, IDbTransaction dbTransaction = null, int? codigoOrigem = null)
        {
            // Without a confirmation value the method stops with a DIALOG-coded exception carrying
            // a yes/no dialog. Nothing is read or changed until the call is repeated with
            // ConfirmaExclusao filled in; the batch delete sets it to "S" to skip the prompt for
            // each item.
            if (string.IsNullOrEmpty(registro.ConfirmaExclusao))
            {
                BeltaroDialogConfirmationModel dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, BeltaroErrorCodes.DIALOG, "", dialog);
            }
            // The request is read with the caller's transaction, when one is given, so rows
            // already changed earlier in that same transaction are seen here.
            OfiSolicitacaoResultModel ofiSolicitacaoModel = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction);
            FuncoesGerais funcoesGeraisLocal = new FuncoesGerais(this.DbContext);
            // Permission 97 is checked only when the request already has a budget number; without
            // one, any user passes this step.
            if (ofiSolicitacaoModel.NroOrcamento.HasValue && !funcoesGeraisLocal.PermissaoFuncao(registro.Usuario, 97, dbTransaction))
            {
                throw new BeltaroException("Usuário não possui permissão para excluir item orçado. Função (97).");
            }
            OfiServicoSolicitadoAlteraModel ofiServicoSolicitadoKey = new OfiServicoSolicitadoAlteraModel()
            {
                Empresa = registro.Empresa,
                Revenda = registro.Revenda,
                Contato = registro.Contato,
                NroSolicitacao = registro.NroSolicitacao,
                NroLancamento = registro.NroLancamento,
            };

            // The key built above carries the launch number to validate, and the returned row
            // supplies the Kit, Servico and Situacao values used by the next checks.
            OfiServicoSolicitadoModel ofiServicoSolicitado = ValidacaoOfiServico(ofiServicoSolicitadoKey, ofiSolicitacaoModel.NroOS?.ToInt(), dbTransaction);
            // A kit service is refused only when a contract revision record exists for that
            // service and kit; kit services without such a record go on to the state check.
            if (ofiServicoSolicitado.Kit.HasValue && ofiContratoRevisaoServico.ExisteRegistro(registro.Empresa, registro.Revenda, ofiServicoSolicitado.Servico, (int)registro.Contato, registro.NroSolicitacao, ofiServicoSolicitado.Kit.GetValueOrDefault(), dbTransaction))
            {
                throw new BeltaroException("O serviço selecionado pertence ao kit contratado, remova o kit completo.");
            }
            // Only services in state 1 can be removed, and any other state stops the call before a
            // transaction is opened.
            if (ofiServicoSolicitado.Situacao != 1)
            {
                throw new BeltaroException("Não é possível excluir serviço já orçado ou com O.S.");
            }

            // The labor name is read before the transaction and is used only as the description
            // written to the log.
            string vNomeMaoObra = ofiServicoModulo.BuscaMaoDeObra(registro.Empresa, ofiServicoSolicitado.Servico);

            // Only a transaction begun here is committed or rolled back here; a passed-in one is
            // left for the caller to finish.
            bool bTransactionLocal = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                bTransactionLocal = true;
            }
            try
            {
                // APAGAR PROGRAMAÇÃO OFICINA
                OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
                // Every write below uses the same transaction, so when this method owns it, a
                // failure in any later step also undoes this schedule deletion.
                ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(registro.Empresa, registro.Revenda, registro.Contato, registro.NroLancamento, registro.NroSolicitacao, dbTransaction);

                // LOG APP
                string logApp = new FuncoesGeraisOficinaModulo(DbContext).SQLLogLancamento(registro.Empresa, registro.Revenda, registro.Usuario, "S", registro.Contato.ToString(),
                    registro.NroLancamento.ToString(), vNomeMaoObra, registro.NroSolicitacao.ToString(), ofiSolicitacaoModel.DesSolicitacao, "", "", "", "E", dbTransaction);
                // The log statement comes back as ready SQL text and runs with an empty parameter
                // object.
                DbContext.Execute(logApp, new { }, dbTransaction, true, false);

                //INSERE O ID DO SERVIÇO
                ofiServicoSolicitadoExclModulo.Insere(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, registro.NroLancamento, dbTransaction);

                // The linked OS service is removed only when the origin code is 20 and an OS
                // number is given; ExcluirServicoPorSolicitacao passes no origin, so this step
                // never runs for it.
                if (codigoOrigem == 20 && registro.NroOs != null)
                {
                    OfiServicoOSModel ofiServicoOSModel = new OfiServicoOSModel()
                    {
                        Empresa = registro.Empresa,
                        Revenda = registro.Revenda,
                        NroOS = registro.NroOs.Value,
                        NroLancamentoSOL = registro.NroLancamento,
                        NroSolicitacao = registro.NroSolicitacao,
                    };
                    //Verificação para atualizar o serviço e ficar consistente
                    ofiServicoOSModulo.ExcluiServicoOsComSolicitacao(ofiServicoOSModel, dbTransaction);
                }


                //DELETA O OFISERVICOSOLICITADO
                OfiServicoSolicitadoModel ofiServicoSolicitadoModel = new OfiServicoSolicitadoModel()
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Contato = registro.Contato,
                    NroSolicitacao = registro.NroSolicitacao,
                    NroLancamento = registro.NroLancamento,
                };
                // The row itself is deleted last, after the schedule, log and exclusion record
                // steps that refer to it.
                ofiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(ofiServicoSolicitadoModel, dbTransaction);

                if (bTransactionLocal)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (bTransactionLocal)
                {
                    DbContext.RollbackTransaction();
                }
                // The bare throw rethrows the original exception with its stack, after the
                // rollback when the transaction was local.
                throw;
            }
        }

        /// <inheritdoc cref="IAtendimentoOficinaModulo.ExcluirServicoPorSolicitacao(OfiServicoSolicitadoExcModel, IDbTransaction)"/>
        public void ExcluirServicoPorSolicitacao(OfiServicoSolicitadoExcModel registro, IDbTransaction dbTransaction = null)
        {
            // One confirmation covers every service of the request; the per-item calls below then
            // skip their own prompt.
            if (string.IsNullOrEmpty(registro.ConfirmaExclusao))
            {
                BeltaroDialogConfirmationModel confirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja excluir todos os serviços desta solicitação?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, BeltaroErrorCodes.DIALOG, "", confirmationModel);
            }
            // OBTER SOLICITAÇÃO DE OFICINA
            if (ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction) == null)
            {
                // A missing request is reported here, before any transaction is opened.
                throw new BeltaroException("Solicitação não encontrada.");
            }

            bool bTransactionLocal = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                bTransactionLocal = true;
            }
            try
            {
                //CASO EXISTA SERVIÇO
                List<OfiServicoSolicitadoModel> listaOfiServicoSolicitado = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorContato(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, null, dbTransaction);
                // Each service goes through ExcluirOfiServicoSolicitado, so the permission, kit
                // and state-1 checks apply to every item. One rejected item throws and, with a
                // local transaction, rolls back the deletions already made. An empty list commits
                // with no changes.
                foreach (OfiServicoSolicitadoModel itemOfiServicoSolicitado in listaOfiServicoSolicitado)
                {
                    OfiServicoSolicitadoExcModel OfiServicoExcModel = new OfiServicoSolicitadoExcModel()
                    {
                        Empresa = itemOfiServicoSolicitado.Empresa,
                        Revenda = itemOfiServicoSolicitado.Revenda,
                        Contato = itemOfiServicoSolicitado.Contato,
                        NroSolicitacao = itemOfiServicoSolicitado.NroSolicitacao,
                        NroLancamento = itemOfiServicoSolicitado.NroLancamento,
                        Usuario = registro.Usuario,
                        ConfirmaExclusao = "S"
                    };
                    // Because a non-null transaction is passed, the inner call never commits or
                    // rolls back on its own.
                    ExcluirOfiServicoSolicitado(OfiServicoExcModel, dbTransaction);
                }
                if (bTransactionLocal)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (bTransactionLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <inheritdoc cref="IAtendimentoOficinaModulo.TrocarServicoSolicitacao(OfiServicoSolicitadoAlteraModel, DbTransaction)"/>
        public OfiServicoSolicitadoModel TrocarServicoSolicitacao(OfiServicoSolicitadoAlteraModel registro, DbTransaction dbTransaction = null)
        {
            // The destination request number is required before any lookup runs.
            if (registro.NroNovaSolicitacao == null)
            {
                throw new BeltaroException($"Campo requerido não informado. {nameof(registro.NroNovaSolicitacao)}");
            }
            OfiSolicitacaoResultModel ofiSolicitacaoModelNovo = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault(), dbTransaction);
            if (ofiSolicitacaoModelNovo == null)
            {
                throw new BeltaroException("Solicitação não encontrada.");
            }
            // The AlteraTipoDeLancamento permission is required for every move, whatever the state
            // of either request.
            if (!funcoesGerais.PermissaoFuncao(registro.Usuario, (int)FuncoesGeraisDmsEnum.AlteraTipoDeLancamento))
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", (int)FuncoesGeraisDmsEnum.AlteraTipoDeLancamento));
            }

            // The source request is read after the destination; a budget number on the source
            // blocks the move.
            OfiSolicitacaoResultModel ofiSolicitacaoModel = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction);
            // Orçamento já gerado, por enquanto, não poderá trocar serviço
            if (ofiSolicitacaoModel.NroOrcamento.HasValue)
            {
                throw new BeltaroException(string.Format("Solicitação do Atendimento {0} já possui Orçamento gerado.", registro.NroSolicitacao.ToString()));
            }

            // ValidacaoOfiServico receives the whole registro as its key together with the source
            // request's OS number, when it has one.
            var ofiServ = ValidacaoOfiServico(registro, ofiSolicitacaoModel.NroOS?.ToInt(), dbTransaction);
            string vNomeMaoObra = ofiServicoModulo.BuscaMaoDeObra(registro.Empresa, ofiServ.Servico);
            OfiAtendimentoPadraoModel ofiAtendimentoPadraoModel = ofiAtendimentoModulo.ObterAtendimentoOfi(registro.Empresa, registro.Revenda, registro.Contato);
            // The price policy comes from the contact's default attendance rather than from either
            // request, and it goes to the price lookup along with the destination's own service
            // price policy.
            OfiPoliticaPrecoModel ofiPoliticaPrecoModel = ofiPoliticaPrecoModulo.GetOfiPoliticaPreco(registro.Empresa, registro.Revenda, ofiAtendimentoPadraoModel.PoliticaPreco, dbTransaction);
            int tipoOSNova = 0;
            switch (ofiSolicitacaoModelNovo.TipoServicoOs)
            {
                case 'E':
                    tipoOSNova = (int)TipoServicoOficinaEnum.TipoServInterno; break;
                case 'R':
                    tipoOSNova = (int)TipoServicoOficinaEnum.TipoServReclamSA; break;
                case 'G':
                    tipoOSNova = (int)TipoServicoOficinaEnum.TipoServGarantia; break;
                case 'I':
                    tipoOSNova = (int)TipoServicoOficinaEnum.TipoServInterGarantia; break;
            }
            FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(DbContext);
            // Buscando valor do servico na tabela de precos para nova solicitacao
            decimal vVlrServico = funcoesGeraisOficinaModulo.BuscaPrecoServico(
                                         registro.Empresa,
                                         registro.Revenda,
                                         ofiServ.Servico,
                                         (TipoServicoOficinaEnum)tipoOSNova,
                                         null,
                                         false, //Quando trocar o servico para outra solicitacao, verificar politica de preco da solicitacao e OS original
                                         ofiPoliticaPrecoModel,
                                         ofiSolicitacaoModelNovo.PoliticaPrecoServico, dbTransaction);
            // Calculando desconto com novo valor do servico
            double vVlrDesconto = 0;
            // The discount keeps the service's percentage but applies it to the new price. For
            // example, a price of 150, quantity 2 and PerDesconto 12.5 give 300 × 0.125 = 37.50,
            // rounded to two places.
            if (ofiServ.PerDesconto > 0)
            {
                vVlrDesconto = Math.Round(((vVlrServico.ToDouble() * ofiServ.Quantidade) * (ofiServ.PerDesconto.GetValueOrDefault() / 100)), 2);
            }
            // The launch number under the destination is taken before the transaction from the
            // request read above. In a shared transaction, each later call re-reads the request
            // after AtualizaProximoServicooOfiSolicitacao has run, so successive moves get the
            // value that update leaves.
            int nextNroLancamentoOfiTrocar = ofiSolicitacaoModelNovo.ProximoServico;

            bool bTransactionLocal = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                bTransactionLocal = true;
            }
            try
            {
                // Comando OfiServicoSolicitado
                OfiServicoSolicitadoTrocarModel trocarModel = new OfiServicoSolicitadoTrocarModel()
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Contato = registro.Contato,
                    NroSolicitacao = registro.NroSolicitacao,
                    NroLancamento = registro.NroLancamento,
                    NroNovaSolicitacao = registro.NroNovaSolicitacao.GetValueOrDefault(),
                    NroNovoLancamento = nextNroLancamentoOfiTrocar,
                    NovoVlrUnitario = vVlrServico.ToDouble(),
                    NovoVlrDesconto = vVlrDesconto
                };
                // One command moves the row and sets its new request, new launch number, repriced
                // unit value and discount.
                ofiServicoSolicitadoModulo.TrocarDeSolicitacao(trocarModel, dbTransaction);

                // LOG APP
                string logApp = funcoesGeraisOficinaModulo.SQLLogLancamento(registro.Empresa, registro.Revenda, registro.Usuario, "S", registro.Contato.ToString(),
                    registro.NroLancamento.ToString(), vNomeMaoObra, registro.NroSolicitacao.ToString(), ofiSolicitacaoModel.DesSolicitacao, registro.NroSolicitacao.ToString(),
                    registro.NroNovaSolicitacao.ToString(), "", "S", dbTransaction);
                // This log entry records both the source and destination request numbers, unlike
                // the delete log.
                DbContext.Execute(logApp, new { }, dbTransaction, true, false);

                // Atualiza o proximo serviço da solicitacao de oficina
                ofiSolicitacaoModulo.AtualizaProximoServicooOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault(), dbTransaction);

                if (bTransactionLocal)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (bTransactionLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
            // The moved service is read back under its new request and launch number. A transaction
            // this method opened is already committed by this point, so the read runs without it.
            return ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault(), nextNroLancamentoOfiTrocar, bTransactionLocal ? null : dbTransaction);
        }

        /// <inheritdoc cref="IAtendimentoOficinaModulo.TrocarTodosServicosSolicitacao(OfiServicoSolicitadoAlteraModel, DbTransaction)"/>
        public List<OfiServicoSolicitadoModel> TrocarTodosServicosSolicitacao(OfiServicoSolicitadoAlteraModel registro, DbTransaction dbTransaction = null)
        {
            // OBTER SOLICITAÇÃO DE OFICINA
            if (ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault()) == null)
            {
                // The existence check is on the destination request and runs without the
                // transaction; the source request is loaded separately by each per-item move.
                throw new BeltaroException("Solicitação não encontrada.");
            }

            bool bTransactionLocal = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                bTransactionLocal = true;
            }
            try
            {
                //CASO EXISTA SERVIÇO
                List<OfiServicoSolicitadoModel> listaOfiServicoSolicitado = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorContato(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, null, dbTransaction);
                // Each service of the source request moves through TrocarServicoSolicitacao in the
                // shared transaction, so every item gets the permission, budget and validation
                // checks and a fresh launch number, and the per-item result is discarded. If the
                // source has no services, nothing moves.
                foreach (OfiServicoSolicitadoModel itemOfiServicoSolicitado in listaOfiServicoSolicitado)
                {
                    OfiServicoSolicitadoAlteraModel OfiServicoAlteraModel = new OfiServicoSolicitadoAlteraModel()
                    {
                        Empresa = itemOfiServicoSolicitado.Empresa,
                        Revenda = itemOfiServicoSolicitado.Revenda,
                        Contato = itemOfiServicoSolicitado.Contato,
                        NroSolicitacao = itemOfiServicoSolicitado.NroSolicitacao,
                        NroLancamento = itemOfiServicoSolicitado.NroLancamento,
                        Usuario = registro.Usuario,
                        NroNovaSolicitacao = registro.NroNovaSolicitacao,
                    };
                    TrocarServicoSolicitacao(OfiServicoAlteraModel, dbTransaction);
                }
                if (bTransactionLocal)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (bTransactionLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
            // The destination is listed by the same lookup used for the source list above, so the
            // result also includes services the destination already held. After a local commit,
            // the read runs without a transaction.
            return ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorContato(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao, null, bTransactionLocal ? null : dbTransaction);
        }
    }
}
