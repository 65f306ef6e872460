/*
 * Ends a workshop request in one of two ways: cancelling keeps the record and rewrites its status,
 * while deleting removes its pieces, services, linked budget and the record itself. Both methods
 * first run confirmation and blocking checks that throw BeltaroException, some carrying a dialog
 * so the caller can ask the user and send the request again with the answer filled in. A
 * transaction is opened, or the caller's one reused, only after the checks before it have passed,
 * and every write goes through that transaction. Brand checks on the result of
 * GerMarcaModulo.ObterMarca turn per-brand rules on and off. ExcluirSolicitacao hands over to
 * CancelarSolicitacao when the VW prompt is answered with "2".
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.ExceptionManager;
using System;
using System.Linq.Expressions;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Interfaces.Pecas;
using System.Data.Common;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Validates the request, works out an optional next-contact date, then in one transaction
        /// deletes pieces and services by brand, unlinks the periodic revision and saves the record
        /// with its new state. cacContato is dereferenced when the brand is VW and whenever the
        /// stored request has no revision type of its own, so callers must pass it in those cases;
        /// pecItemEstoqueModulo is only forwarded to the piece deletion.
        /// </summary>
        public void CancelarSolicitacao(OfiSolicitacaoCancelamentoModel request, DbTransaction dbTransaction = null, MelveLin.DTO.Interfaces.CRM.ICacContatoModulo cacContato = null, MelveLin.DTO.Interfaces.Pecas.IPecItemEstoqueModulo pecItemEstoqueModulo = null)
        {
            //Confirmação
            if (string.IsNullOrEmpty(request.PerguntaConfirmaExclusao))
                throw new BeltaroException("Operação necessita de confirmação", dialog: ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma cancelamento da solicitação?"));
            // Any non-empty answer other than exactly "S", including a lowercase "s", stops the
            // operation before anything is read or written.
            if (request.PerguntaConfirmaExclusao != "S")
                throw new BeltaroException("Operação cancelada.");

            //Pecas solic
            if (ofiPecaSolicitadaModulo.ObterPecaSolicitadaPorSituacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, 2, "=").Count > 0)
                throw new BeltaroException("A solicitação possui peças requisitadas.");

            ///Marca
            var marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

            ///Pacote de Serviço Renault
            if (CNPMarcas.VerificaMarca(marca, "RENA") && ofiSolicitacaoModulo.PossuiPacoteServicoRenault(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao))
                throw new BeltaroException("Esta solicitação possui pacote de serviço, exclua-o antes de cancelar a solicitação.");


            ///Validação dos parâmetros da Oficina
            if (ofiParametroModulo.ObterParametroOficina(request.Empresa, request.Revenda, "INF_MOTIVO_CANCEL_SOLIC") == "S")
            {
                // Motivo is required only when the workshop parameter INF_MOTIVO_CANCEL_SOLIC is
                // "S"; otherwise a null Motivo is accepted and the stored MotivoCancelamento is
                // left as it was.
                if (request.Motivo == null)
                    throw new BeltaroException("É necessário informar o Motivo de Cancelamento da Solicitação devido a marcação do parâmetro [Informar Motivo no Cancelamento da Solicitação] em Oficina - Parâmetros, aba [Atendimento].");
            }

            #region Alerta e recall

            bool statusReparoPend = false;
            DateTime? dataPrevisaoNovoContato = null;
            // VW only: a contact that came from an alert or campaign is later flagged for pending
            // repair and needs no prospecting period, while any other contact must supply both the
            // period and its type.
            if (CNPMarcas.VerificaMarca(marca, "VW"))
            {
                // Verifica se o contato é um Alerta/Recall
                statusReparoPend = cacContato.GetContatoOriginadoAlertaOuCampanha(request.Empresa, request.Revenda, request.Contato);
                // The nested if has no braces, so the throw fires only when the contact is not
                // from an alert or campaign and at least one of the two period fields is null.
                if (!statusReparoPend)
                    if (request.PeriodoEnvioProspeccao == null || request.TipoPeriodoEnvioProspeccao == null)
                        throw new BeltaroException($"Obrigatório informar o(s) seguinte(s) campo(s): " +
                    $"\r\n Enviar para prospecção em");

                // Gera a data para o novo contato de REPARO PENDENTE
                if (request.DataPrevisaoNovoContato != null)
                    dataPrevisaoNovoContato = (DateTime)request.DataPrevisaoNovoContato;
                else
                {
                    // The base for the computed date is the server's local clock at call time, not
                    // the database clock used for DtaExclusao further down.
                    DateTime dataBase = DateTime.Now;
                    // A zero or negative period or type leaves the date null, so DtaProvavel is
                    // not overwritten later.
                    if (request.PeriodoEnvioProspeccao != null && request.PeriodoEnvioProspeccao > 0 && request.TipoPeriodoEnvioProspeccao != null && request.TipoPeriodoEnvioProspeccao > 0)
                    {
                        // A type outside 1 to 3 matches no case and also leaves the date null; for
                        // example period 3 with type 2 gives now plus 21 days, and period 2 with
                        // type 3 gives now plus two calendar months.
                        switch (request.TipoPeriodoEnvioProspeccao)
                        {
                            case 1: // Dia(s)
                                dataPrevisaoNovoContato = dataBase.AddDays((double)request.PeriodoEnvioProspeccao);
                                break;
                            case 2: // Semana(s)
                                dataPrevisaoNovoContato = dataBase.AddDays((7 * (double)request.PeriodoEnvioProspeccao));
                                break;
                            case 3: // Mês(es)
                                dataPrevisaoNovoContato = dataBase.AddMonths((int)request.PeriodoEnvioProspeccao);
                                break;
                        }
                    }

                }
            }
            #endregion

            //Solicitacao
            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao);

            // Revision number that is unlinked from the periodic sheet inside the transaction; 0
            // means nothing is unlinked.
            var nroRevAtrasada = 0;
            // The request's own revision type takes precedence over the one held on the contact.
            if (solicitacao.TipoRevisaoServico > 0)
                nroRevAtrasada = (int)solicitacao.TipoRevisaoServico;
            else
            {
                nroRevAtrasada = cacContato.ObterTipoRevisaoServico(request.Empresa, request.Revenda, request.Contato);
                // When the request has no revision type of its own, the contact's revision is
                // unlinked only if no other request of that contact carries a revision type;
                // otherwise the user must unlink it by hand on the life-cycle screen. A contact
                // with no revision (0) unlinks nothing.
                if (nroRevAtrasada > 0 && ofiSolicitacaoModulo.ExisteRegistroTipoRevisaoServico(request.Empresa, request.Revenda, request.Contato))
                    throw new BeltaroException("Esse Atendimento/O.S. possui um revisão lançada,\r\nnão é possível desvincular o contato no ciclo de\r\nvida automaticamente. Se for necessário acesse a\r\ntela de Ciclo de Vida e realize o procedimento\r\npela opção de desvincular contato.");
            }

            ///Solicitação Situação > 2
            if (solicitacao.Situacao > 2)
                throw new BeltaroException($"Não é permitido cancelar/excluir {"solicitação"} com situação atual.");


            ///FuncoesGerais
            FuncoesGerais funcoesGeraisModulo = new FuncoesGerais(DbContext);


            ///Prepara DBTransaction
            bool commitTransaction = false;
            // When the caller passes a transaction, this method neither commits nor rolls back;
            // the caller owns the outcome.
            if (dbTransaction == null)
            {
                // Opened after every validation, so a rejected request never starts a transaction.
                dbTransaction = DbContext.BeginTrasaction();
                commitTransaction = true;
            }

            ///Commita
            try
            {
                // Decides whether pieces are deleted: VW deletes pieces only, SCA deletes services
                // and then pieces, and every other brand keeps both.
                bool excluiuServicoEPeca = false;

                if (CNPMarcas.VerificaMarca(marca, "VW"))
                    excluiuServicoEPeca = true;

                if (CNPMarcas.VerificaMarca(marca, "SCA"))
                {
                    excluiuServicoEPeca = true;

                    var parametrosServico = new OfiServicoSolicitadoExcModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroSolicitacao = request.NroSolicitacao,
                        NroLancamento = 1,
                        Usuario = request.Usuario,
                        ConfirmaExclusao = "S"
                    };

                    // Runs in the same transaction, so the service deletion commits or rolls back
                    // together with the cancellation.
                    ExcluirServicoPorSolicitacao(parametrosServico, dbTransaction);

                }

                if (excluiuServicoEPeca)
                {
                    ///Exclui Peças
                    var parametros = new OfiPecaSolicitadaExcModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroSolicitacao = request.NroSolicitacao,
                        NroLancamento = 1,
                        Usuario = request.Usuario,
                        ConfirmaExclusao = "S"
                    };

                    // pecItemEstoqueModulo is passed through unchanged, so the piece deletion
                    // receives whatever the caller supplied, null included.
                    ExcluirPecaPorSolicitacao(parametros, dbTransaction, pecItemEstoqueModulo);
                }

                ///Durante a execução de uma O.S. ocorre a confirmação de exclusão da solicitação
                if(nroRevAtrasada > 0)
                    ofiFichaPeriodicosModulo.DesvincularContatoFichaPeriodicos(request.Empresa, request.Revenda, request.Contato, nroRevAtrasada, dbTransaction);

                ///Altera Solicitação
                solicitacao.NroOrcamento = null;
                // The record is kept: its budget number is cleared and Situacao is set to 8, the
                // value written by cancellation.
                solicitacao.Situacao = 8;

                // Caso haja a geração da próxima data de contato
                if (dataPrevisaoNovoContato != null)
                    solicitacao.DtaProvavel = dataPrevisaoNovoContato;

                // Existencia de campo para o Motivo de Cancelamento
                if (request.Motivo != null)
                    solicitacao.MotivoCancelamento = request.Motivo;

                // Timestamp read from the database through the open transaction.
                solicitacao.DtaExclusao = funcoesGeraisModulo.DataHoraBD(dbTransaction);

                // 'P' is written only for contacts that came from an alert or campaign; for others
                // the field keeps its stored value.
                if (statusReparoPend)
                    solicitacao.StatusReparoPend = 'P';

                // All changes to the record are saved in this one update, after the pieces,
                // services and revision links are handled.
                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(solicitacao, dbTransaction);

                #region Alerta e recall

                if (CNPMarcas.VerificaMarca(marca, "VW"))
                {
                    // A new pending-repair contact is created only when the user typed the date
                    // and the contact is not from an alert or campaign; a date computed from the
                    // period only sets DtaProvavel.
                    if (request.DataPrevisaoNovoContato != null && !statusReparoPend)
                    {
                        cacContato.NovoContatoReparoPend(new CacContatoReparoPendenteParametros()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            NroSolicitacao = request.NroSolicitacao,
                            DataContato = (DateTime)request.DataPrevisaoNovoContato,
                            CodigoUsuario = request.Usuario
                        }, dbTransaction);
                    }
                }
                #endregion

                // Reached only when every step succeeded.
                if (commitTransaction)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Rolls back only a transaction this method opened.
                if (commitTransaction)
                    DbContext.RollbackTransaction();
                // Rethrows with the original stack so the caller sees the real failure.
                throw;
            }
        }         
        /// <summary>
        /// Deletes a request outright after confirmation, piece, package, revision, programming and
        /// status checks; VW requests first get a two-option prompt and may be cancelled instead.
        /// The same transaction ownership rule as in cancellation applies, and cacContato is needed
        /// whenever the stored request has no revision type.
        /// </summary>
        public void ExcluirSolicitacao(OfiSolicitacaoCancelamentoModel request, DbTransaction dbTransaction = null, MelveLin.DTO.Interfaces.CRM.ICacContatoModulo cacContato = null, MelveLin.DTO.Interfaces.Pecas.IPecItemEstoqueModulo pecItemEstoqueModulo = null)
        {
            ///Confirmação
            if (string.IsNullOrEmpty(request.PerguntaConfirmaExclusao))
                throw new BeltaroException("Operação necessita de confirmação", dialog: ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?"));

            // Any non-empty answer other than "S" aborts before any data is read.
            if (request.PerguntaConfirmaExclusao != "S")
                throw new BeltaroException("Operação cancelada.");

            ///Peças Solic
            if (ofiPecaSolicitadaModulo.ObterPecaSolicitadaPorSituacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, 1, ">").Count > 0)
                throw new BeltaroException("A solicitação possui peças requisitadas.");

            ///Marca
            var marca =  GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

            ///Pacote De Serviço Renault
            if (CNPMarcas.VerificaMarca(marca, "RENA") && ofiSolicitacaoModulo.PossuiPacoteServicoRenault(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao))
                throw new BeltaroException("Esta solicitação possui pacote de serviço, exclua-o antes de cancelar a solicitação.");

            ///Solicitacao
            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao);

            ///Teltara
            if (CNPMarcas.VerificaMarca(marca, "VW"))
            {
                // An empty VW answer throws a two-option dialog; "2" switches to cancellation, and
                // any other non-empty answer continues with the deletion.
                if (string.IsNullOrEmpty(request.PerguntaConfirmaExclusaoVw))
                {
                    ///Cancelar ou excluir definitivamente
                    ModeloPerguntaDuasOpcoes respostasVw = new ModeloPerguntaDuasOpcoes()
                    {
                        Mensagem = "A exclusão do registro não gera o contato de prospecção de Leads não Aceitos da VW. Excluir ou Cancelar a solicitação?"
                    };

                    // The exception carries the question; the caller is expected to resend the
                    // request with PerguntaConfirmaExclusaoVw filled in.
                    throw new BeltaroException("Operação necessita de confirmação", dialog: ConfiguracoesComunsDeDialogo.PerguntaDuasOpcoes(respostasVw));
                }
                else if (request.PerguntaConfirmaExclusaoVw == "2")
                {
                    // Passes the same transaction and modules; cancellation reruns its own checks,
                    // and its confirmation already holds "S" at this point.
                    CancelarSolicitacao(request, dbTransaction, cacContato, pecItemEstoqueModulo);
                    // Returns at once so none of the deletion steps below run after the
                    // cancellation.
                    return;
                }
            }

            ///Se a solicitação possuir revisão (sgpadrao) a O.S deve ser desvinculada da revisão para atualizar o saldo e fechar a revisão
            var idSgPadrao = 0;
            // Same precedence as in cancellation: the request's own revision type wins over the
            // contact's.
            if (solicitacao.TipoRevisaoServico > 0)
                idSgPadrao = (int)solicitacao.TipoRevisaoServico;
            else
            {
                idSgPadrao = cacContato.ObterTipoRevisaoServico(request.Empresa, request.Revenda, request.Contato);

                // A contact revision is unlinked automatically only when no other request of the
                // contact carries a revision type.
                if (idSgPadrao > 0 && ofiSolicitacaoModulo.ExisteRegistroTipoRevisaoServico(request.Empresa, request.Revenda, request.Contato))
                    throw new BeltaroException("Esse Atendimento/O.S. possui um revisão lançada,\r\nnão é possível desvincular o contato no ciclo de\r\nvida automaticamente. Se for necessário acesse a\r\ntela de Ciclo de Vida e realize o procedimento\r\npela opção de desvincular contato.");
            }

            ///Se a solicitação estiver programada não poderá ser excluída
            if (ofiProgramacaoOficinaModulo.SolicitacaoPossuiProgramacaoOficina(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao))
            {
                // Programmed services block deletion; they must be removed from the workshop
                // programming first.
                throw new BeltaroException("A solicitação já possui serviço(s) programado(s). Para realizar a exclusão é necessário excluir primeiro a programação da oficina.");
            }

            ///Solicitação Situação > 1
            if (solicitacao.Situacao > 1)
                throw new BeltaroException($"Não é permitido cancelar/excluir {"solicitação"} com situação atual.");

            ///Cria Transaction
            bool commitTransaction = false;
            // A transaction is opened only when the caller supplied none, and then this method
            // commits or rolls it back.
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                commitTransaction = true;
            }

            ///Commita
            try
            {
                ///Exclui Peças
                var parametrosPecaExcluir = new OfiPecaSolicitadaExcModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroSolicitacao = request.NroSolicitacao,
                    NroLancamento = 1,
                    Usuario = request.Usuario,
                    ConfirmaExclusao = "S"
                };

                // Pieces are deleted before services here, the reverse of the SCA order used in
                // cancellation.
                ExcluirPecaPorSolicitacao(parametrosPecaExcluir, dbTransaction, pecItemEstoqueModulo);

                ///Exclui Serviço
                var parametrosServicoExcluir = new OfiServicoSolicitadoExcModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroSolicitacao = request.NroSolicitacao,
                    NroLancamento = 1,
                    Usuario = request.Usuario,
                    ConfirmaExclusao = "S"
                };

                ExcluirServicoPorSolicitacao(parametrosServicoExcluir, dbTransaction);

                ///Desvincula Contato Ficha Periódicos
                if (idSgPadrao > 0)
                    ofiFichaPeriodicosModulo.DesvincularContatoFichaPeriodicos(request.Empresa, request.Revenda, request.Contato, idSgPadrao, dbTransaction);

                ///Desvincula Contato Orçamento.
                if (solicitacao.NroOrcamento > 0)
                {
                    // Identifies the contact whose budget is cancelled; CodigoOrigem 16 is sent as
                    // it stands.
                    DadosIdentificacaoAtendimentoModel parametrosIdentificacaoAtendimento = new DadosIdentificacaoAtendimentoModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        Contato = request.Contato,
                        CodigoOrigem = 16
                    };

                    DadosIdentificacaoOrcamentoModel parametrosIdentificacaoOrcamento = new DadosIdentificacaoOrcamentoModel
                    {
                        InfoContato = parametrosIdentificacaoAtendimento,
                        NumeroOrcamento = (long)solicitacao.NroOrcamento,
                    };

                    var ManipularOrcamentoModulo = new MelveLin.Geral.Modulos.ManipulaOrcamentoModulo(DbContext, dbTransaction);
                    // Uses the same context and transaction, so the budget cancellation rolls back
                    // with the deletion; its date comes from the local clock.
                    ManipularOrcamentoModulo.CancelaOrcamento(parametrosIdentificacaoOrcamento, DateTime.Now, true, true, false);
                }

                //Exclui Solicitação
                if (CNPMarcas.VerificaMarca(marca, "FORD") && solicitacao.TipoServicoOs == 'G' && !string.IsNullOrEmpty(solicitacao.CodCccReclamacao))
                    ExcluirSolicitacaoCccFord(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, dbTransaction);

                // Only the key fields are filled, which is all the delete call receives.
                var parametrosSolicitacao = new OfiSolicitacaoModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroSolicitacao = request.NroSolicitacao
                };

                // Removes the request row after its pieces, services, revision link and budget
                // have been handled.
                ofiSolicitacaoModulo.ExcluiOfiSolicitacao(parametrosSolicitacao, dbTransaction);

                // After the row is gone, decides whether the contact's default link must also be
                // removed.
                bool desvincularSgPadrao = false;

                // A null result from the lookup, read inside the transaction so the row just
                // deleted is excluded, triggers the unlink.
                if (ofiSolicitacaoModulo.ObterListaOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, dbTransaction, false) == null)
                    desvincularSgPadrao = true;

                // For FORD the unlink also happens when a request of service type "G" is still
                // found for the contact.
                if (CNPMarcas.VerificaMarca(marca, "FORD") && ofiSolicitacaoModulo.ObterOfiSolicitacaoPorTipoServico(request.Empresa, request.Revenda, request.Contato, "G", dbTransaction) != null)
                    desvincularSgPadrao = true;                

                if (desvincularSgPadrao)
                    ofiAtendimentoModulo.DesvincularSgPadrao(request.Empresa, request.Revenda, request.Contato, dbTransaction);

                // Commits only a transaction opened here; a caller's transaction stays open.
                if (commitTransaction)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Rolls back only when this method owns the transaction.
                if (commitTransaction)
                    DbContext.RollbackTransaction();
                // Rethrows with the original stack, leaving any caller-owned transaction for the
                // caller to roll back.
                throw;
            };
        }
    }
}
