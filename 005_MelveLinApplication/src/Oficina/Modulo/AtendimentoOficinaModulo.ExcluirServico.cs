/*
 * Implements the service-level actions of a workshop service order: deleting a service (the
 * ordinary way and a yard-service variant), reopening it, blocking or unblocking it, and changing
 * its SG number. Each public entry point reloads the order's service list and picks the row whose
 * launch number matches the request. It then runs a chain of validations that throw
 * BeltaroException with HTTP 412 on the first failure. Destructive actions use a two-call
 * confirmation: the first call returns a yes/no dialog inside an exception, and the repeated call
 * must carry "S". Actual removal goes through DeletaServico or RealizaFluxoCancelamento, which
 * clean up every table tied to the service launch.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Deletes a service only when it is the configured yard service, which is the reverse of
        /// ExcluirServico. That method rejects exactly this service and points the user to function
        /// 452.
        /// </summary>
        public string ExcluirServicoSeguro(ExcluirServicoSeguroRequest request)
        {
            // The workshop parameters supply ServicoPatio, the labor code that marks a yard
            // service.
            var parametrosOfi = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var os = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);
            // The service is found by launch number inside the full list for the order. It is null
            // when no row matches, which the next check turns into a 412.
            var atendimentoOficina = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs, false)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (atendimentoOficina == null)
                throw new BeltaroException("Serviço não encontrado!", httpStatusCode: 412);
            
            // All checks and the deletion run only when a yard service code is configured. With an
            // empty ServicoPatio the method goes straight to the success message.
            if (!string.IsNullOrEmpty(parametrosOfi.ServicoPatio))
            {
                // Any labor code other than the yard one is refused here, so ordinary services
                // must go through ExcluirServico.
                if (atendimentoOficina.MaoDeObra != parametrosOfi.ServicoPatio)
                    throw new BeltaroException($"Serviço não pode ser excluído, devido sua situação estar como encerrado. Deve-se alterar a situação em: " +
                                             $"\r\n[Oficina - Ordem de Serviço - Manutenção - Aba Serviços - Clique com botão direito no serviço - Detalhes]." +
                                             $"{Environment.NewLine}Utilizar: Excluir Serviço(440).", httpStatusCode: 412);

                if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, atendimentoOficina.NroOs, $"{atendimentoOficina.TipoServicoOS}"))
                {
                    throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", httpStatusCode: 412);
                }

                // SituacaoLancamento is cast to a nullable int and compared to 70, the state the
                // message describes as closed for launches. A null situation never matches, so it
                // passes.
                if ((int?)os.SituacaoLancamento == 70)
                {
                    throw new BeltaroException("Ordem de Serviço fechada para lançamentos.", httpStatusCode: 412);
                }

                ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, atendimentoOficina.NroSolicitacao, "Serviço");

                // The first call arrives without an answer and gets back a yes/no dialog carried
                // by the exception. The client repeats the request with the answer filled in.
                if (string.IsNullOrEmpty(request.PerguntaExcluirServico))
                {
                    var confirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                    throw new BeltaroException("Operação necessita de confirmação", dialogo: confirmationModel);
                }

                // Only "S" deletes; any other non-empty answer aborts with a 412.
                if (request.PerguntaExcluirServico == "S")
                {
                    // The yard service is removed directly through DeletaServico, bypassing the
                    // cancellation-reason flow used by ExcluirServico.
                    DeletaServico(request.Empresa, request.Revenda, request.Usuario, atendimentoOficina);
                }
                else
                {
                    throw new BeltaroException("Ação não realizada!", httpStatusCode: 412);
                }
            }

            return $"{"Serviço"} excluído(s) com sucesso!";
        }

        /// <summary>
        /// Records a deleted service in the excluded-services table for the contact, so the removal
        /// is kept as a rejected item.
        /// </summary>
        public void InsereServicoExcluido(OfiAtendimentoAuxiliar model, bool nroSolicicaoSol = false)
        {
            var ofiServicoSolicitadoExclModulo = new OfiServicoSolicitadoExclModulo();
            // By default the key is the service's request number. When nroSolicicaoSol is true,
            // NroLancamentoSol is used instead. DeletaServico calls this with the default.
            var nroSolicitacaoEFAT = model.NroSolicitacao;
            if (nroSolicicaoSol)
            {
                nroSolicitacaoEFAT = model.NroLancamentoSol;
            }
            // A rejected-service row is written only when no record exists yet for
            // this contact, request and launch. Nothing is inserted otherwise.
            if (!ofiServicoSolicitadoExclModulo.ExisteServicoSolicitadoExcl(model.Empresa, model.Revenda, model.Contato, nroSolicitacaoEFAT, model.NroLancamento))
            {
                // Tipo "S" marks the rejected item as a service, matching the "S" type letter used
                // in the log and queue calls of DeletaServico.
                ofiServicoSolicitadoExclModulo.InsereServicoExcluido(new GravarItensRejeitadosRequest
                {
                    Tipo = "S",
                    Servico = new ManutencaoAtendimentoServicosItem
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = model.Contato,
                        NroSolicitacao = nroSolicitacaoEFAT,
                        NroLancamento = model.NroLancamento
                    }
                });
            }
        }

        /// <summary>
        /// Removes one service launch and everything hanging off it: schedule, mechanics,
        /// third-party requisition link, the OS service row and the requested service. It also
        /// writes an audit log, optionally queues a Scania event, and touches the order's change
        /// date.
        /// </summary>
        public void DeletaServico(int empresa, int revenda, int usuario, OfiAtendimentoAuxiliar model)
        {
            var gerRevendaModulo = new GerRevendaModulo(empresa, revenda);
            var oficinaFunctionsModule = new FuncoesGeraisOficinaModulo();
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            // The order header is read before anything is deleted, because its keys are needed for
            // the final change-date update.
            var os = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(model.Empresa, model.Revenda, model.NroOs);
            var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            // Dependent schedule rows are removed first, ahead of the service row they refer to.
            ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(empresa, revenda, model.NroOs, model.NroLancamento);

            // A PAF entry is recorded only when the dealer both uses PAF-ECF and is in
            // homologation. It carries the service, quantity, discount and the current database
            // time, with the literal flags 'E' and 'S'.
            if (gerRevendaModulo.UsaPAFECF(empresa, revenda) && gerRevendaModulo.Homologacao(empresa, revenda))
            {
                new PecPecaBalcaoCanceladaModulo().IncluiItemPaf(empresa, revenda, usuario, model.NroLancamento
                    , model.Contato, model.Servico, model.Quantidade, 0
                    , model.ValDesconto.GetValueOrDefault(0), 'E', 'S', funcoesGerais.DataHoraBD());
            }

            var ofiMecanicoServicoOsModulo = new OfiMecanicoServicoOsModulo();
            ofiMecanicoServicoOsModulo.ExcluirMecanicoServicoOs(empresa, revenda, model.NroOs, model.NroLancamento);

            // The log SQL is built now, while the model still holds the service data, but it is
            // only executed after ExcluiServicoOs removes the row. The "E" argument is the same
            // letter passed to the PAF entry above.
            var comando = new FuncoesGeraisOficinaModulo(DbContext).SQLLogLancamento(empresa, revenda, usuario, "S", model.Contato.ToString()
                , model.NroLancamento.ToString(), model.MaoDeObra, model.NroSolicitacao.ToString(), ""
                , "", model.Quantidade.ToString(), model.NroOs.ToString(), "E");
            // Only services whose TipoRequisicao is 2 have a third-party requisition to update. A
            // missing requisition number is passed as 0.
            if (model.TipoRequisicao.GetValueOrDefault() == 2)
            {
                var ofiRequisicaoServicoTerceirosModulo = new OfiRequisicaoServicoTerceirosModulo();
                ofiRequisicaoServicoTerceirosModulo.RequisicaoComServicoDeletadoController(model.Empresa, model.Revenda, model.NroRequisicaoServ.GetValueOrDefault(0));
            }

            // The excluded-service record is written before the OS service row is deleted.
            InsereServicoExcluido(model);
            var ofiServicoOsModulo = new OfiServicoOSModulo();
            ofiServicoOsModulo.ExcluiServicoOs(new OfiServicoOsBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = model.NroOs,
                NroLancamento = model.NroLancamento
            });
            // Runs the log command prepared earlier, with an empty parameter object.
            DbContext.Execute(comando, new { });

            oficinaFunctionsModule.AtualizaServicosRejeitados(empresa, revenda, model.Contato, model.NroSolicitacao, model.NroLancamento);
            var servicoSolicitadoModulo = new OfiServicoSolicitadoModulo();
            // The requested-service row is keyed by NroLancamentoSol, not NroLancamento. The same
            // value goes into the Scania queue entry below.
            servicoSolicitadoModulo.DeletaOfiServicoSolicitado(new OfiServicoSolicitadoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = model.Contato,
                NroSolicitacao = model.NroSolicitacao,
                NroLancamento = model.NroLancamentoSol
            });
            // Only dealers whose brand code is "SCA" queue the deletion for the Scania interface,
            // with event 'S', action 2, and empty stock fields.
            if (gerRevendaModulo.Marca == "SCA")
            {
                var scaOsEnviarModulo = new ScaOsEnviarService(DbContext);
                scaOsEnviarModulo.GravaFilaOSEnviar(new DTO.Requests.Fabrica.Scania.ScaOsEnviarRequest()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = model.Contato,
                    NroOs = model.NroOs,
                    Evento = 'S',
                    Acao = 2,
                    NroSolicitacao = model.NroSolicitacao,
                    NroLancamento = model.NroLancamentoSol,
                    DesItemEstoque = "",
                    ItemEstoquePub = "",
                    Quantidade = 0
                });
            }
            // The order's last-change date is updated last, using the header read at the start,
            // passed as strings.
            oficinaFunctionsModule.AtualizaDataAlteracaoOS($"{os.Empresa}", $"{os.Revenda}", $"{os.NroOS}");
        }

        /// <summary>
        /// Changes the SG number of one service. The service's ClaimNoIls and the new value are
        /// handed to AlteraNroSG together with the literal 'S'.
        /// </summary>
        public string AlterarNroSGServ(AlterarNroSGServRequest request)
        {
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var atendimentoOficina = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs, false)
                .Find(x => x.NroLancamento == request.NroLancamento);

            // Without a matching launch the change is refused before anything is written.
            if (atendimentoOficina == null)
                throw new BeltaroException("Serviço não encontrado!", httpStatusCode: 412);
            var oficinaFunctionsModule = new FuncoesGeraisOficinaModulo();
            oficinaFunctionsModule.AlteraNroSG(request.Empresa, request.Revenda,
                request.NroOs, request.NroLancamento, atendimentoOficina.ClaimNoIls, 'S', request.NovoValorSg);

            return $"{"Serviço"} alterado com sucesso!";
        }

        /// <summary>
        /// Switches a service between blocked ('B') and open ('O'). Requests for any other
        /// situation are rejected at once.
        /// </summary>
        public string BloquearDesbloquearServico(BloquearDesbloquearServicoRequest request)
        {
            if (request.Situacao != 'B' && request.Situacao != 'O')
                throw new BeltaroException("A nova situação precisa ser Bloqueada, ou Aberta!", httpStatusCode: 412);

            // The user must hold function 34; the number is echoed in the message.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 34))
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{34}].", httpStatusCode: 412);

            var osServicoModulo = new OfiServicoOSModulo(DbContext);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var atendimentoOficina = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs, false)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (atendimentoOficina == null)
                throw new BeltaroException("Serviço não encontrado!", httpStatusCode: 412);
            
            // Services with TipoRequisicao 4, described by the message as industrialization cost,
            // can never be blocked or unblocked here.
            if (atendimentoOficina.TipoRequisicao == 4) 
                throw new BeltaroException("Serviço esta como custo de industrialização!", httpStatusCode: 412);

            if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, atendimentoOficina.NroOs, $"{atendimentoOficina.TipoServicoOS}"))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", httpStatusCode: 412);
            }

            // Blocking requires the service to be open now, and unblocking requires it to be
            // blocked now. For example, a service currently 'F' with a 'B' request fails with "já
            // foi requisitada", and an 'O' service with an 'O' request fails with "não está
            // bloqueado".
            if ((atendimentoOficina.Situacao != 'O' && request.Situacao == 'B') || (atendimentoOficina.Situacao != 'B' && request.Situacao == 'O'))
            {
                if (atendimentoOficina.Situacao != 'O' && request.Situacao == 'B')
                    throw new BeltaroException("Serviço não pode ser bloqueado, pois já foi requisitada.", httpStatusCode: 412);
                else if (atendimentoOficina.Situacao != 'B' && request.Situacao == 'O')
                    throw new BeltaroException("Serviço não está bloqueado.", httpStatusCode: 412);
            }

            // The Scania check runs after all local checks. It is the last gate before the
            // situation is written.
            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, atendimentoOficina.NroSolicitacao, "Serviço");
            osServicoModulo.AlteraSituacaoServicoOs(atendimentoOficina.Empresa, atendimentoOficina.Revenda,
                atendimentoOficina.NroOs, atendimentoOficina.NroLancamento, request.Situacao);

            return $"{"Serviço"} alterado com sucesso!";
        }

        /// <summary>
        /// Reopens a closed service: it must currently be 'F', and after confirmation its situation
        /// is set to 'P'.
        /// </summary>
        public string AbrirServico(AbrirServicoRequest request)
        {
            var osServicoModulo = new OfiServicoOSModulo(DbContext);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var atendimentoOficina = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs, false)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (atendimentoOficina == null)
                throw new BeltaroException("Serviço não encontrado!", httpStatusCode: 412);

            if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, atendimentoOficina.NroOs, $"{atendimentoOficina.TipoServicoOS}"))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", httpStatusCode: 412);
            }

            if (atendimentoOficina.Situacao != 'F')
                throw new BeltaroException("Serviço precisa estar Fechado!", httpStatusCode: 412);

            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, atendimentoOficina.NroSolicitacao, "Serviço");
            // Uses the same two-call confirmation as the deletions: an empty answer returns a
            // yes/no dialog, "S" proceeds, and anything else aborts.
            if (string.IsNullOrEmpty(request.PerguntaReabrirServico))
            {
                var confirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Reabrir o serviço ?");
                throw new BeltaroException("Operação necessita de confirmação", dialogo: confirmationModel);
            }

            if (request.PerguntaReabrirServico == "S")
            {
                osServicoModulo.AlteraSituacaoServicoOs(atendimentoOficina.Empresa, atendimentoOficina.Revenda,
                    atendimentoOficina.NroOs, atendimentoOficina.NroLancamento, 'P');
            }
            else
            {
                throw new BeltaroException("Ação não realizada!", httpStatusCode: 412);
            }

            return $"{"Serviço"} alterado com sucesso!";
        }

        /// <summary>
        /// Standard deletion of a service launch. Every validation runs in order and the first
        /// failure throws. After confirmation, the cancellation flow either runs immediately or is
        /// handed back through FluxoMotivoServicoCancelado.
        /// </summary>
        public ExcluirServicoResult ExcluirServico(ExcluirServicoRequest request)
        {
            var response = new ExcluirServicoResult();
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var ofiRequisicaoServicoTerceirosModulo = new OfiRequisicaoServicoTerceirosModulo();
            var ofiParametroModulo = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda);
            var os = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);
            // The first totals item is the one passed to FechaOsVencida to decide whether the
            // order is overdue.
            var totalOs = ofiOrdemServicoModulo.ObterTotalizadorOrdemServico(new OfiOrdemServicoRequest
            {
                CodigoEmpresa = request.Empresa,
                CodigoRevenda = request.Revenda,
                CodigoUsuario = request.Usuario,
                NumeroOS = request.NroOs
            }).ListaItems[0];
            var atendimentoOficina = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs, false)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (atendimentoOficina == null)
                throw new BeltaroException("Serviço não encontrado!", httpStatusCode: 412);
            // Industrialization-cost services (TipoRequisicao 4) need function 899, unless the
            // request comes from the Bosch workshop import, which skips the permission.
            if (atendimentoOficina.TipoRequisicao == 4 && !(funcoesGerais.PermissaoFuncao(request.Usuario, 899)||request.ImportacaoBoschWorkShop))
                    throw new BeltaroException("Serviço é Custo de industrialização e usuário não possui a Função 899", httpStatusCode: 412);
            // The third-party requisition check applies only to TipoRequisicao 2 and only when the
            // dealer uses third-party service requisitions.
            if (atendimentoOficina.TipoRequisicao == 2 && ofiRequisicaoServicoTerceirosModulo.UsaRequisicaoServicoTerceiro(request.Empresa, request.Revenda))
            {
                var dadosRequisicao = ofiRequisicaoServicoTerceirosModulo.BuscaRequisicaoPeloServicoController(request.Empresa, request.Revenda, request.NroOs, request.NroLancamento);
                // A linked requisition blocks deletion only when its number is positive and its
                // situation is A, D, F or N. Any other situation, or no requisition, lets the flow
                // continue.
                if (dadosRequisicao != null && dadosRequisicao.NroRequisicaoServ > 0
                    && (dadosRequisicao.Situacao == 'A'
                    || dadosRequisicao.Situacao == 'D'
                    || dadosRequisicao.Situacao == 'F'
                    || dadosRequisicao.Situacao == 'N'))
                {
                    string retSitDescricao = "";
                    // Turns the situation letter into the label shown in the error, e.g. 'F' gives
                    // "Nota Faturada".
                    switch (dadosRequisicao.Situacao)
                    {
                        case 'A':
                            retSitDescricao = "Aprovada";
                            break;
                        case 'D':
                            retSitDescricao = "Serviço Deletado";
                            break;
                        case 'F':
                            retSitDescricao = "Nota Faturada";
                            break;
                        case 'N':
                            retSitDescricao = "Reprovada";
                            break;
                    }
                    throw new BeltaroException($"Serviço não pode ser excluído!" + Environment.NewLine + $"Serviço possui uma requisição de serviço de terceiro Nro [{dadosRequisicao.NroRequisicaoServ}] Situação: {retSitDescricao}", httpStatusCode: 412);
                }
            }
            if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, atendimentoOficina.NroOs, $"{atendimentoOficina.TipoServicoOS}"))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", httpStatusCode: 412);
            }

            // A service with a budget number counts as a budgeted item, and deleting it needs
            // function 97.
            if (atendimentoOficina.NroOrcamento != null)
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 97))
                    throw new BeltaroException("Usuário não possui permissão para excluir item orçado. Função (97).", httpStatusCode: 412);
            }
            if ((int?)os.SituacaoLancamento == 70)
            {
                throw new BeltaroException("Ordem de Serviço fechada para lançamentos.", httpStatusCode: 412);
            }

            // An overdue order blocks deletion until someone with function 382 authorizes
            // unblocking, as the message explains.
            if (FechaOsVencida(atendimentoOficina.TipoServicoOS, totalOs))
            {
                throw new BeltaroException("A ordem de serviço está vencida." +
                                        "\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante]." +
                                        "\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].", httpStatusCode: 412);
            }

            // Standard services (SolicitacaoServPadrao 3) skip the open-situation check but
            // require function 920. All other services must be in situation 'O'.
            if ((int?)atendimentoOficina.SolicitacaoServPadrao == 3)
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 920))
                {
                    throw new BeltaroException("Serviço padrão não pode ser excluído. Para excluir um serviço padrão é necessário configurar a função '[920] - PERMITE MANUTENÇÃO DE SERVIÇO PADRÃO' na tela 'Configuração > Cadastros > Menus / Usuários > Usuários e Permissões'.", httpStatusCode: 412);
                }
            }
            else
            {
                if (atendimentoOficina.Situacao != 'O')
                {
                    throw new BeltaroException($"Serviço não pode ser excluído, devido sua situação estar como encerrado. Deve-se alterar a situação em: " +
                                             $"{Environment.NewLine}[Oficina - Ordem de Serviço - Manutenção - Aba Serviços - Clique com botão direito no serviço - Detalhes].", httpStatusCode: 412);
                }
            }
            // The configured yard service is refused here and must be deleted through
            // ExcluirServicoSeguro (function 452).
            if (!string.IsNullOrEmpty(ofiParametroModulo.ServicoPatio) && atendimentoOficina.MaoDeObra == ofiParametroModulo.ServicoPatio)
            {
                throw new BeltaroException($"Serviço não pode ser excluído, devido sua situação estar como encerrado. Deve-se alterar a situação em: " +
                                        $"{Environment.NewLine}[Oficina - Ordem de Serviço - Manutenção - Aba Serviços - Clique com botão direito no serviço - Detalhes]." +
                                        $"{Environment.NewLine}Utilizar: Excluir Serviço Seguro Pátio(452).", httpStatusCode: 412);
            }

            var contratoServicoController = new OfiContratoRevisaoServicoModulo();
            // A service that belongs to a revision contract for this contact, request, service and
            // kit cannot be deleted. A null kit is looked up as 0.
            if (contratoServicoController.ExisteRegistro(request.Empresa, request.Revenda, os.Contato, atendimentoOficina.NroSolicitacao,
                    atendimentoOficina.Servico, atendimentoOficina.Kit.GetValueOrDefault(0))
                )
                throw new BeltaroException($"O serviço selecionado pertence a um contrato.", httpStatusCode: 412);

            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, atendimentoOficina.NroSolicitacao, "Serviço");
            if (string.IsNullOrEmpty(request.PerguntaExcluirServico))
            {
                var confirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                throw new BeltaroException("Operação necessita de confirmação", dialogo: confirmationModel);
            }

            if (request.PerguntaExcluirServico == "S")
            {
                // Counts the registered reasons of type '7'. With at least one, the flag is set
                // and no deletion runs in this call. With none, RealizaFluxoCancelamento deletes
                // the service immediately.
                var motivoCancelamentoExistente = new GerMotivoModulo().TotalMotivos(request.Empresa, request.Revenda, '7');
                response.FluxoMotivoServicoCancelado = motivoCancelamentoExistente > 0;

                if (!response.FluxoMotivoServicoCancelado)
                {
                    RealizaFluxoCancelamento(request.Empresa, request.Revenda, request.Usuario, request.NroOs, request.NroLancamento);
                }                
            }
            else
            {
                throw new BeltaroException("Ação não realizada!", httpStatusCode: 412);
            }
            // The success message is set even when the flag deferred the deletion to the
            // cancellation-reason flow.
            response.MensagemSucesso = $"{"Serviço"} excluído(s) com sucesso!";
            return response;
        }
    }
}
