/*
 * Drives the screen for maintaining one service line of a service order (O.S.). It validates and
 * loads the line for editing, saves edits, cancels a line and supplies fixed radio-button options.
 * InicializaManutencaoServicoOS throws BeltaroException with status 412 when a rule fails, then
 * MontaDadosInicializacaoTela merges permission flags with the stored line and its computed value.
 * GravaAlteracaoServicoOS reads the current line and checks that an open request exists for the
 * chosen service type and that the order still accepts changes; it then writes the update, may
 * send a quality-control alert, moves the line to another request when the type changed, and logs
 * changed fields against the values read before the write. CancelaServicoOS zeroes the quantity
 * and then reuses that same save path, and every step creates fresh module instances, so no state
 * is held between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    public class MntServicoOSModulo : BaseModulo
    {
        /// <summary>
        /// Checks run in a fixed order and each throws a 412 BeltaroException. A TipoRequisicao of
        /// 4 stops the call before any lookup; next, LiberaManutencao decides from the order's
        /// status flags and the character of the selected service type; last, the user needs
        /// permission 10. Screen data are built only when all three pass.
        /// </summary>
        public InicializaMntServicoOsResult InicializaManutencaoServicoOS(InicializaMntServicoOSRequest request)
        {
            if (request.ServicoRequisitadoSelecionado.TipoRequisicao != null)
            {
                if (request.ServicoRequisitadoSelecionado.TipoRequisicao == 4)
                {
                    throw new BeltaroException("Operação Cancelada.", null, 412);
                }
            }

            // The simplified order record supplies the status values; a null SituacaoOS or
            // SituacaoLancamento reaches LiberaManutencao as its type's default value.
            var infoOS = new OfiOrdemServicoModulo().ObterOrdemServicoSimplificado(request.Empresa, request.Revenda,
                request.NroOs);

            if (!new OrdemServicoModulo().LiberaManutencao(new OrdemServicoDataResult
                {
                    SituacaoOs = infoOS.SituacaoOS.GetValueOrDefault(),
                    SituacaoLancamento = infoOS.SituacaoLancamento.GetValueOrDefault(),
                    ServicoExterno = infoOS.ServicoExterno,
                    ServicoInterno = infoOS.ServicoInterno,
                    ServicoRevisao = infoOS.ServicoRevisao,
                    ServicoGarantia = infoOS.ServicoGarantia
                }, request.ServicoRequisitadoSelecionado.TipoServicoOs.ToChar()))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412);
            }

            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, 10))
            {
                throw new BeltaroException("Usuário não possui permissão para executar a função.", null, 412);
            }


            return MontaDadosInicializacaoTela(request);
        }

        /// <summary>
        /// Builds the response in three layers: values copied from the selected requested service
        /// plus permission-based flags, then the stored line's values when the line exists, then
        /// the read-only flag for the status radio buttons.
        /// </summary>
        private InicializaMntServicoOsResult MontaDadosInicializacaoTela(InicializaMntServicoOSRequest request)
        {
            var revendaInfo = new GerRevendaModulo().ObterGerRevenda(request.Empresa, request.Revenda);

            // && binds tighter than ||, so the cancel button is enabled when UtilizaServiceBoxPsa
            // returns false, or when PsaFfTipo is set and differs from 1. For example, with that
            // call returning true and PsaFfTipo 1 or null, the button is disabled. The
            // request-type radio buttons are enabled only when UsaRequisicaoServicoTerceiro
            // returns false.
            var response = new InicializaMntServicoOsResult
            {
                MaoDeObra = request.ServicoRequisitadoSelecionado.MaoDeObra,
                ModeloServico = request.ServicoRequisitadoSelecionado.ModeloServico,
                Engenharia = request.ServicoRequisitadoSelecionado.DetalhamentoEnganharia,
                AdicionalServico = request.ServicoRequisitadoSelecionado.AdicionalServico,
                HabilitaSelRegistroMecanico = new FuncoesGerais().PermissaoFuncao(request.Usuario, 324),
                HabilitaBotaoCancelarServico = !new GerProjetosModulo().UtilizaServiceBoxPsa(request.Empresa, request.Revenda,
                   request.Usuario, revendaInfo.Marca, revendaInfo.TipoMarca, false) ||
                    request.ServicoRequisitadoSelecionado.PsaFfTipo != null &&
                    request.ServicoRequisitadoSelecionado.PsaFfTipo != 1,
                HabilitaCampoDescricao = new FuncoesGerais().PermissaoFuncao(request.Usuario, 557),
                HabilitaRadioButtonTipoRequisicao = !new OfiRequisicaoServicoTerceirosModulo()
                    .UsaRequisicaoServicoTerceiro(request.Empresa, request.Revenda)
            };

            // Looked up by order number and the selected line's NroLancamento; when nothing is
            // found, the response keeps only the values set above.
            var infoServicoOS = new OfiSolicitacaoModulo().ObterServicoOS(request.Empresa, request.Revenda,
                request.NroOs, request.ServicoRequisitadoSelecionado.NroLancamento);

            if (infoServicoOS != null)
            {
                // ValorServico is the computed net value after discount, while ValorUnitario
                // carries the raw unit price.
                response.ValorServico = CalculaValorServico(revendaInfo.Marca, infoServicoOS);
                response.NroLancamento = infoServicoOS.NroLancamento;
                response.ValorUnitario = infoServicoOS.ValServico;
                response.Descricao = infoServicoOS.Descricao;
                response.ObsMecanico = infoServicoOS.ObsMecanico;
                response.PerDesconto = infoServicoOS.PerDesconto;
                response.ValDesconto = infoServicoOS.ValDesconto;
                response.Descricao = infoServicoOS.Descricao;
                response.Mecanico = infoServicoOS.Mecanico;
                response.Kit = infoServicoOS.Kit;
                response.Quantidade = infoServicoOS.Quantidade;
                response.DtaInicioServico = infoServicoOS.DtaInicioServico;
                response.Situacao = infoServicoOS.Situacao;
                response.CodigoTributacao = infoServicoOS.CodigoTributacao;
                response.Observacao = infoServicoOS.Observacao;
                response.TipoRequisicao = infoServicoOS.TipoRequisicao;
                response.Corretivo = infoServicoOS.Corretivo;
                response.TipoServicoOs = infoServicoOS.TipoServico;
            }

            // A result above zero for this line makes the status radio buttons read-only;
            // otherwise the flag keeps its initial value.
            if (new OfiCdtModulo().RetornaMecanicoOS(request.Empresa, request.Revenda, request.NroOs,
                request.ServicoRequisitadoSelecionado.NroLancamento) > 0)
            {
                response.ReadOnlyRadioButtonSituacaoServico = true;
            }


            return response;
        }

        /// <summary>
        /// Uses nullable arithmetic throughout, so a null Quantidade or ValServico makes the
        /// computed value null. A fixed ValDesconto takes precedence over PerDesconto.
        /// </summary>
        private decimal? CalculaValorServico(string marcaRevenda, RetornaInformacaoServicoOSModel infoServicoOS)
        {
            decimal? vlrServico;

            // Example: quantity 3 at 20.00 with ValDesconto 5.00 gives 60.00 gross and 55.00 net;
            // PerDesconto is ignored on this branch.
            if (infoServicoOS.ValDesconto != null)
            {
                var vlrBruto = infoServicoOS.Quantidade * infoServicoOS.ValServico;
                vlrServico = vlrBruto - infoServicoOS.ValDesconto;
            }
            else
            {
                // With no fixed discount, the stored PerDesconto percentage of the gross is taken
                // off (nothing when it is null). Example: quantity 2 at 50.00 with 1% gives 100.00
                // gross and 99.00 net.
                vlrServico = (infoServicoOS.Quantidade * infoServicoOS.ValServico) -
                             ((infoServicoOS.Quantidade * infoServicoOS.ValServico) * (infoServicoOS.PerDesconto ?? 0) / 100);
            }

            // Only for marca "GM" with service type G or R is the value passed to
            // CNPUtils.TruncaValor with 2 places. The round trip goes through double, and a null
            // value enters it as 0.
            if (marcaRevenda == "GM")
            {
                if (infoServicoOS.TipoServicoOs == "G" || infoServicoOS.TipoServicoOs == "R")
                {
                    vlrServico = (decimal?) CNPUtils.TruncaValor((double) vlrServico.GetValueOrDefault(), 2);
                }
            }

            return vlrServico;
        }

        /// <summary>
        /// Returns the success text even when no line matches the order and line number, in which
        /// case nothing is written.
        /// </summary>
        public string GravaAlteracaoServicoOS(RealizaAlteracaoServicoOSRequest request)
        {
            // Only the first row for this order and line number is used. Its values are compared
            // against later, after the update, to decide on the type move and the log entries.
            var infoOfiServicoOs = new OfiServicoOSModulo()
                .ObterListaOfiServicoOs(request.Empresa, request.Revenda, request.NroOs,
                    request.ServicoRequisitadoSelecionado.NroLancamento)
                .FirstOrDefault();

            if (infoOfiServicoOs != null)
            {
                // Fetched by the contact, request number and request-line number stored on the OS
                // line.
                var infoServicoSolicitado = new OfiServicoSolicitadoModulo().ObterOfiServicoSolicitadoPorId(
                    request.Empresa, request.Revenda, infoOfiServicoOs.Contato, infoOfiServicoOs.NroSolicitacao,
                    infoOfiServicoOs.NroLancamentoSOL);

                // Finds the request number for the same contact under the new service type; a null
                // or 0 result is rejected by the next call.
                var nroSolicitacao = new OfiSolicitacaoModulo().RetornaNroSolicitacaoTipoServico(request.Empresa,
                    request.Revenda, infoServicoSolicitado.Contato, request.DadosAlteracaoServico.TipoServicoOs);

                // All three checks run before any write, so a rejection leaves the stored line
                // unchanged. They also run when the service type is not being changed.
                VerificaSolicitacaoAbertaOS(nroSolicitacao);
                VerificaExistenciaSolicitacaoOS(request);
                VerificaLiberacaoManutencao(request);


                // The Original* fields identify the row to update; the remaining fields carry the
                // new values.
                var updateManutencaoServico = new UpdateManutencaoServicoOsModel
                {
                    Mecanico = request.DadosAlteracaoServico.Mecanico,
                    CodigoTributacao = request.DadosAlteracaoServico.CodigoTributacao,
                    Situacao = request.DadosAlteracaoServico.Situacao,
                    Corretivo = request.DadosAlteracaoServico.Corretivo,
                    Descricao = request.DadosAlteracaoServico.Descricao,
                    ObsMecanico = request.DadosAlteracaoServico.ObsMecanico,
                    Observacao = request.DadosAlteracaoServico.Observacao,
                    TipoServicoOs = request.DadosAlteracaoServico.TipoServicoOs,

                    OriginalEmpresa = request.Empresa,
                    OriginalRevenda = request.Revenda,
                    OriginalNroLancamento = request.ServicoRequisitadoSelecionado.NroLancamento,
                    OriginalNroOs = request.NroOs
                };

                new OfiServicoOSModulo().AlteraRegistroOfiServicoOs(updateManutencaoServico);

                // Called after the update has been issued, so its queries run against the line as
                // just written.
                GeraMensagemCQ(request);

                // Compared with the values read before the update; only a real type change moves
                // the line to another request.
                if (request.DadosAlteracaoServico.TipoServicoOs != infoOfiServicoOs.TipoServico)
                {
                    // nroSolicitacao is non-null and non-zero at this point because
                    // VerificaSolicitacaoAbertaOS passed above.
                    AlteraTipoServico(request, infoServicoSolicitado, nroSolicitacao.Value);
                }

                // Uses the values read before the update, so the logged old values are the ones
                // that were replaced.
                RealizaGravacaoLogsServicoOS(request, infoOfiServicoOs);
            }


            return "Serviço alterado com Sucesso";
        }

        /// <summary>
        /// Counts requests on the order with the new service type; a count of zero means the type
        /// cannot be assigned.
        /// </summary>
        private void VerificaExistenciaSolicitacaoOS(RealizaAlteracaoServicoOSRequest request)
        {
            if (new OfiSolicitacaoModulo().RetornaNumeroSolicitacoesOS(request.Empresa, request.Revenda, request.NroOs,
                    request.DadosAlteracaoServico.TipoServicoOs) == 0)
            {
                throw new BeltaroException(
                    "Não foi encontrada uma solicitação na O.S. com o mesmo tipo de serviço informado.", null, 412);
            }
        }

        /// <summary>
        /// Moves the requested-service record under request number nroSolicitacao. A copy is
        /// inserted with a fresh line number, the OS line is repointed to it, and only then is the
        /// old record deleted, so the OS line already refers to the new row when the old one is
        /// removed.
        /// </summary>
        private void AlteraTipoServico(RealizaAlteracaoServicoOSRequest request,
            OfiServicoSolicitadoModel infoServicoSolicitado, int nroSolicitacao)
        {
            // The next request-line number is scoped to the contact and the target request
            // number, joined with "|".
            var nroLancamentoSol = new FuncoesGerais().BuscaProximoNumero("OFI_SERVICO_SOLICITADO",
                infoServicoSolicitado.Contato + "|" + nroSolicitacao, 1, "", 0);

            // Copies every listed field of the old record; only NroSolicitacao and NroLancamento
            // differ from it.
            var servicoSolicitado = new OfiServicoSolicitadoModel
            {
                Empresa = infoServicoSolicitado.Empresa,
                Revenda = infoServicoSolicitado.Revenda,
                Contato = infoServicoSolicitado.Contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamento = nroLancamentoSol,
                Situacao = infoServicoSolicitado.Situacao,
                Servico = infoServicoSolicitado.Servico,
                Quantidade = infoServicoSolicitado.Quantidade,
                ValUnitario = infoServicoSolicitado.ValUnitario,
                ValDesconto = infoServicoSolicitado.ValDesconto,
                PerDesconto = infoServicoSolicitado.PerDesconto,
                ValAjustado = infoServicoSolicitado.ValAjustado,
                TipoDesconto = infoServicoSolicitado.TipoDesconto,
                Agendado = infoServicoSolicitado.Agendado,
                Mecanico = infoServicoSolicitado.Mecanico,
                Descricao = infoServicoSolicitado.Descricao,
                MaodeobraPaf = infoServicoSolicitado.MaodeobraPaf,
                OiidIls = infoServicoSolicitado.OiidIls,
                ServicoFabrica = infoServicoSolicitado.ServicoFabrica
            };

            new OfiServicoSolicitadoModulo().InsereOfiServicoSolicitado(servicoSolicitado);

            // Key of the old record, built from its original identifiers, used for the delete at
            // the end.
            var servicoSolicitadoId = new OfiServicoSolicitadoModel
            {
                Empresa = infoServicoSolicitado.Empresa,
                Revenda = infoServicoSolicitado.Revenda,
                Contato = infoServicoSolicitado.Contato,
                NroSolicitacao = infoServicoSolicitado.NroSolicitacao,
                NroLancamento = infoServicoSolicitado.NroLancamento
            };

            var updateLancamentoSolicitacao = new AlteraLancamentoSolicitacaoServicoModel
            {
                NroLancamentoSol = nroLancamentoSol,
                NroSolicitacao = nroSolicitacao,
                OriginalEmpresa = request.Empresa,
                OriginalRevenda = request.Revenda,
                OriginalNroOs = request.NroOs,
                OriginalNroLancamento = request.ServicoRequisitadoSelecionado.NroLancamento
            };

            // Repoints the OS service line to the new request number and request-line number.
            new OfiServicoOSModulo().AlteraLancamentoSolicitacaoServico(updateLancamentoSolicitacao);

            new OfiServicoSolicitadoModulo().DeletaOfiServicoSolicitado(servicoSolicitadoId);
        }

        /// <summary>
        /// Both null and 0 mean no open request exists for the chosen type.
        /// </summary>
        private void VerificaSolicitacaoAbertaOS(int? nroSolicitacao)
        {
            if (nroSolicitacao == null || nroSolicitacao == 0)
            {
                throw new BeltaroException("Não é possível alterar o tipo de serviço para o tipo selecionado.\r\n" +
                                        "Pois não existe uma solicitação aberta para este mesmo tipo.", null, 412);
            }
        }

        /// <summary>
        /// Applies the same status rule as InicializaManutencaoServicoOS, but for the new service
        /// type. The order is read again, so its current flags are used.
        /// </summary>
        private void VerificaLiberacaoManutencao(RealizaAlteracaoServicoOSRequest request)
        {
            var infoOS = new OfiOrdemServicoModulo().ObterOrdemServicoSimplificado(request.Empresa, request.Revenda,
                request.NroOs);
            if (!new OrdemServicoModulo().LiberaManutencao(new OrdemServicoDataResult
            {
                SituacaoOs = infoOS.SituacaoOS.GetValueOrDefault(),
                SituacaoLancamento = infoOS.SituacaoLancamento.GetValueOrDefault(),
                ServicoExterno = infoOS.ServicoExterno,
                ServicoInterno = infoOS.ServicoInterno,
                ServicoRevisao = infoOS.ServicoRevisao,
                ServicoGarantia = infoOS.ServicoGarantia
            }, request.DadosAlteracaoServico.TipoServicoOs.ToChar()))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412);
            }
        }

        /// <summary>
        /// Sending requires UtilizaCq 'S', a positive count from VerificaServicosEncerrados and no
        /// conclusion-alert date on the order. After the messages are posted, the date is stamped,
        /// which makes the date check fail on later calls, so the alert is not sent again.
        /// </summary>
        private void GeraMensagemCQ(RealizaAlteracaoServicoOSRequest request)
        {
            var infoOfiParametroCq = new OfiParametroModulo()
                .DadosOfiParametroCQ(request.Empresa, request.Revenda);

            if (infoOfiParametroCq.UtilizaCq != null)
            {
                if (infoOfiParametroCq.UtilizaCq == 'S' &&
                    new OfiServicoOSModulo().VerificaServicosEncerrados(request.Empresa, request.Revenda,
                        request.NroOs) > 0)
                {
                    if (!new OfiServicoOSModulo()
                            .RetornaDtaAlertaConclusao(request.Empresa, request.Revenda, request.NroOs).HasValue)
                    {
                        try
                        {
                            // Recipients come from a comma-separated list: for example, "12,34"
                            // yields two messages, each entry converted with ToInt32OrDefault.
                            var listaUsuarioDestino = new List<string>(infoOfiParametroCq.UsuAlertaCqResponsavel.Split(','));

                            foreach (var usuarioDestino in listaUsuarioDestino)
                            {
                                var infoGerMensagem = new GerMensagemModel
                                {
                                    DtaMensagem = DateTime.Now,
                                    UsuarioOrigem = 0,
                                    UsuarioDestino = usuarioDestino.ToInt32OrDefault(),
                                    Assunto = $"Alerta CQ: Conclusão de O.S. [{request.NroOs}]",
                                    Mensagem = (
                                        $"Alerta de Controle de Qualidade: Conclusão de todos os serviços da O.S. [{request.NroOs}]"),
                                    Situacao = 'N',
                                    PushNotification = 'S'
                                };
                                new GerMensagemModulo().PostGerMensagem(infoGerMensagem);
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure while splitting the list or posting becomes a
                            // BeltaroException with status 500 and the original exception text
                            // appended; in that case the alert date is not stamped.
                            throw new BeltaroException("Erro ao gravar Mensagem:" + e, null,
                                500);
                        }

                        new OfiOrdemServicoModulo().UpdateDtaAlertaConclusaoOs(request.Empresa, request.Revenda,
                            DateTime.Now, request.NroOs);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one log entry per changed field, with old then new value, tagged by the last
        /// argument: "D" for description, "M" for mechanic, "C" for service type.
        /// </summary>
        private void RealizaGravacaoLogsServicoOS(RealizaAlteracaoServicoOSRequest request,
            OfiServicoOSModel infoOfiServicoOs)
        {
            if (request.DadosAlteracaoServico.Descricao != infoOfiServicoOs.Descricao)
            {
                new FuncoesGeraisOficinaModulo().SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario,
                    "S", infoOfiServicoOs.Contato.ToString(),
                    infoOfiServicoOs.NroLancamento.ToString(),
                    request.DadosAlteracaoServico.MaoDeObra,
                    infoOfiServicoOs.NroSolicitacao.ToString(), "",
                    infoOfiServicoOs.Descricao, request.DadosAlteracaoServico.Descricao, request.NroOs.ToString(), "D");
            }

            // A null new mechanic counts as no change and is not logged.
            if (request.DadosAlteracaoServico.Mecanico != null &&
                request.DadosAlteracaoServico.Mecanico != infoOfiServicoOs.Mecanico)
            {
                new FuncoesGeraisOficinaModulo().SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario,
                    "S", infoOfiServicoOs.Contato.ToString(),
                    infoOfiServicoOs.NroLancamento.ToString(),
                    request.DadosAlteracaoServico.MaoDeObra,
                    infoOfiServicoOs.NroSolicitacao.ToString(), "", infoOfiServicoOs.Mecanico.ToString(),
                    request.DadosAlteracaoServico.Mecanico.ToString(), request.NroOs.ToString(), "M");
            }

            if (request.DadosAlteracaoServico.TipoServicoOs != infoOfiServicoOs.TipoServico)
            {
                new FuncoesGeraisOficinaModulo().SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario,
                    "S", infoOfiServicoOs.Contato.ToString(),
                    infoOfiServicoOs.NroLancamento.ToString(),
                    request.DadosAlteracaoServico.MaoDeObra,
                    infoOfiServicoOs.NroSolicitacao.ToString(), "", infoOfiServicoOs.TipoServico.ToString(),
                    request.DadosAlteracaoServico.TipoServicoOs.ToString(), request.NroOs.ToString(), "C");
            }
        }

        /// <summary>
        /// Zeroes the line's quantity first, then passes the same request through
        /// GravaAlteracaoServicoOS. Cancelling therefore also applies the edited fields, checks,
        /// alert and logs of a normal save.
        /// </summary>
        public string CancelaServicoOS(RealizaAlteracaoServicoOSRequest request)
        {
            var updateCancelaServico = new AlteraQuantidadeServicoModel
            {
                Quantidade = 0,
                OriginalEmpresa = request.Empresa,
                OriginalRevenda = request.Revenda,
                OriginalNroOs = request.NroOs,
                OriginalNroLancamento = request.ServicoRequisitadoSelecionado.NroLancamento
            };

            new OfiServicoOSModulo().AlteraQuantidadeServico(updateCancelaServico);

            GravaAlteracaoServicoOS(request);

            return "Cancelamento do Serviço realizado com Sucesso.";
        }

        /// <summary>
        /// Builds a new list on each call with the five status options in a fixed order.
        /// </summary>
        public List<RadioButtonSituacaoServicoModel> RetornaRadioButtonSituacaoServico()
        {
            return new List<RadioButtonSituacaoServicoModel>
            {
                new RadioButtonSituacaoServicoModel
                {
                    Value = 'O',
                    Label = "Aberto"
                },
                new RadioButtonSituacaoServicoModel
                {
                    Value = 'A',
                    Label = "Agendado"
                },
                new RadioButtonSituacaoServicoModel
                {
                    Value = 'E',
                    Label = "Em Serviço"
                },
                new RadioButtonSituacaoServicoModel
                {
                    Value = 'P',
                    Label = "Parada"
                },
                new RadioButtonSituacaoServicoModel
                {
                    Value = 'F',
                    Label = "Encerrado"
                }
            };
        }

        /// <summary>
        /// Builds a new list on each call with the three numeric type options in a fixed order.
        /// </summary>
        public List<RadioButtonTipoServicoModel> RetornaRadioButtonTipoServico()
        {
            return new List<RadioButtonTipoServicoModel>
            {
                new RadioButtonTipoServicoModel
                {
                    Value = 1,
                    Label = "Interno"
                },
                new RadioButtonTipoServicoModel
                {
                    Value = 2,
                    Label = "Feito Fora"
                },
                new RadioButtonTipoServicoModel
                {
                    Value = 3,
                    Label = "Avulso"
                }
            };
        }
    }
}
