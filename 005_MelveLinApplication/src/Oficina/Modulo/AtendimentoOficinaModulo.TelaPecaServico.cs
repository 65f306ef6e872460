/*
 * Changes one labour line on a work order, and works out which actions the parts and services
 * grids of that order may offer. It also covers the check-in button and two unit-price reductions
 * for a service item. RealizaAlterarServico finds the line by its launch number and pushes the new
 * service code and time into the SG item and solicitation totals, the OS service record, the
 * standard-time record and the originating request line. It then fires brand-specific queues or
 * events and refreshes the order's change date. TelaPecaShow and TelaServicoShow each set a
 * baseline of flags and then overwrite them in sequence, so the last assignment to a flag decides
 * it. All methods share DbContext and the class fields funcoesGerais, ofiServicoModulo,
 * ofiParametroModulo, ofiSolicitacaoModulo and scaTipoServicoDescontoServService.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.GestaoMateriaisConsumo.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Mobile.Modulo;
using System;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        // @dependency - BEGIN
        // @dependency - END

        #region Methods

        public string RealizaAlterarServico(RealizaAlterarServicoRequest request)
        {
            // The dealer module's Marca later selects the "SCA" queue and the "TOYO" event, and
            // the same module answers both PAF-ECF checks near the end.
            var revendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();

            // Only BloqueioItens is read from these parameters, and only inside the budget check.
            var parametroOficina = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda);
            var os = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);
            // servicoAlterar comes from this list, so it keeps the values read before any update:
            // old service code, old quantity, contact and solicitation keys.
            var servicos = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs);

            // The match is by NroLancamento alone; a launch number not on the order throws before
            // any module call that writes.
            var servicoAlterar = servicos.Find(x => x.NroLancamento == request.NroLancamento);
            if (servicoAlterar == null)
                throw new BeltaroException("Serviço não encontrado!");

            // Exactly one of the two module pairs runs. Both pairs receive the line's old service
            // code, the new code and the new time.
            if (new FuncoesGeraisOficinaModulo(DbContext).LiberadoGWM(request.Empresa, request.Revenda))
            {
                new GmcGwmSgItemModulo().AlteraServicoQuantidadeGwm(request.Empresa, request.Revenda, request.NroOs, servicoAlterar.Servico, request.Servico.Servico, request.Servico.UnidadeTempo);
                // The total-hours update also gets the line's previous quantity alongside the new
                // time.
                new GmcGwmSgSolicitacaoModulo().AlteraServicoTotalHorasGwm(request.Empresa, request.Revenda, request.NroOs, servicoAlterar.Servico, request.Servico.Servico, servicoAlterar.Quantidade, request.Servico.UnidadeTempo);
            }
            else
            {
                new GmcSgItemModulo().AlteraServicoQuantidade(request.Empresa, request.Revenda, request.NroOs, servicoAlterar.Servico, request.Servico.Servico, request.Servico.UnidadeTempo);
                // Same call shape as the GWM branch: old code, new code, previous quantity and new
                // time.
                new GmcSgSolicitacaoModulo().AlteraServicoTotalHoras(request.Empresa, request.Revenda, request.NroOs, servicoAlterar.Servico, request.Servico.Servico, servicoAlterar.Quantidade, request.Servico.UnidadeTempo);
            }

            var ofiServicoOsModulo = new OfiServicoOSModulo();
            // The OS service record is fetched separately. When it is missing, the budget check,
            // the record update and the log entry are skipped, but every later step still runs.
            var servicoModificar = ofiServicoOsModulo.ObterOfiServicoOs(request.Empresa, request.Revenda, request.NroOs, request.NroLancamento);
            if (servicoModificar != null) 
            {
                // Blocks only when all three hold: BloqueioItens is 'S', the user lacks permission
                // 345, and ValServicoDentroAprov rejects the amount. The amount uses the stored
                // ValorServico, not the request's ValServico, times the new UnidadeTempo; e.g. 50
                // × 3 = 150 is what gets checked.
                if (parametroOficina.BloqueioItens == 'S' && 
                    !funcoesGerais.PermissaoFuncao(request.Usuario, 345) &&
                    !new OfiOrcamentoModulo().ValServicoDentroAprov(request.Empresa, request.Revenda, servicoAlterar.Contato, servicoAlterar.NroSolicitacao, servicoAlterar.NroLancamentoSol, servicoAlterar.NroOs, servicoAlterar.ValorServico * (decimal)request.Servico.UnidadeTempo)
                )
                {
                    throw new BeltaroException("O valor do(s) serviço(s) a ser(em) incluido(s)/alterado é maior que o valor  aprovado em orçamento. \r\nFaça a inclusão/alteração através do orçamento ou de um orçamento complementar e o envie para aprovação.");
                }
                servicoModificar.Servico = request.Servico.Servico;
                servicoModificar.Descricao = request.Servico.DesResumida;
                servicoModificar.Quantidade = (decimal)request.Servico.UnidadeTempo;
                // A request without a price writes zero into the OS record.
                servicoModificar.ValServico = (decimal)request.Servico.ValServico.GetValueOrDefault();
                ofiServicoOsModulo.PutOfiServicoOS(servicoModificar, request.NroOs, request.NroLancamento);

                // The log statement is built with the "S" and "U" flags, the stored MaoDeObra and
                // the request's Maodeobra. It is executed with an empty parameter object, so every
                // value must already be inside the generated text.
                string Historico = new MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo(DbContext).SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario,
                    "S",
                    servicoAlterar.Contato.ToString(),
                    servicoAlterar.NroLancamento.ToString(),
                    servicoAlterar.MaoDeObra,
                    servicoAlterar.NroSolicitacao.ToString(),
                    "",
                    servicoAlterar.MaoDeObra,
                    request.Servico.Maodeobra,
                    request.NroOs.ToString(),
                    "U");
                    DbContext.Execute(Historico, new { });
            }
            #region TempoPadraoOs

            // The standard time is looked up for the new service code by company only. This step
            // runs whether or not the OS service record was found.
            new OfiCdtModulo().AlteraServicoHoraPadrao(request.Empresa, request.Revenda, request.NroOs, request.NroLancamento, request.Servico.Servico, this.ofiServicoModulo.BuscaHoraPadrao(request.Empresa, request.Servico.Servico));

            #endregion TempoPadraoOs

            #region Atualiza Servico Solicitacao        

            //Busca a solicitacao do lancamento
            var ofiServicoSolicitadoModuloEx = new OfiServicoSolicitadoModulo();


            // The request line is located with the three keys taken from servicoAlterar, which tie
            // the OS line back to the solicitation it came from.
            var servicoSolicitado = ofiServicoSolicitadoModuloEx.ObterOfiServicoSolicitadoPorId(request.Empresa, request.Revenda,
                                                                    servicoAlterar.Contato, servicoAlterar.NroSolicitacao, servicoAlterar.NroLancamentoSol);

            // A line with no matching solicitation entry is left as is, without an error.
            if (servicoSolicitado != null)
            {
                servicoSolicitado.Servico = request.Servico.Servico;
                servicoSolicitado.Quantidade = request.Servico.UnidadeTempo;
                servicoSolicitado.Descricao = request.Servico.DesResumida;
                // ValServico is copied as is, so a null price stays null here, while the OS record
                // above received zero.
                servicoSolicitado.ValUnitario = request.Servico.ValServico;

                ofiServicoSolicitadoModuloEx.AlteraRegistroOfiServicoSolicitado(servicoSolicitado, servicoSolicitado);
            }
            #endregion
            // For the "SCA" brand a send-queue entry is written with event 'S', action 1 and the
            // solicitation keys; the stock item fields are blank and quantity is 0.
            if (revendaModulo.Marca == "SCA")
            {
                ScaOsEnviarService scaOsEnviarService = new ScaOsEnviarService(DbContext);
                ScaOsEnviarRequest GravarFila = new ScaOsEnviarRequest()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = servicoAlterar.Contato,
                    NroOs = request.NroOs,
                    Evento = 'S',
                    Acao = 1,
                    NroSolicitacao = servicoAlterar.NroSolicitacao,
                    NroLancamento = servicoAlterar.NroLancamentoSol,
                    DesItemEstoque = "",
                    ItemEstoquePub = "",
                    Quantidade = 0d
                };

                scaOsEnviarService.GravaFilaOSEnviar(GravarFila);
            }


            // The order's keys are passed as strings taken from the order loaded at the start.
            new MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo(DbContext).AtualizaDataAlteracaoOS(os.Empresa.ToString(), os.Revenda.ToString(), os.NroOS.ToString());

            // The line is read again after all updates, so the PAF entry gets the new code,
            // quantity and value rather than the pre-edit ones.
            var servico = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs).Find(x => x.NroLancamento == request.NroLancamento);

            
            // The PAF item is written only when both UsaPAFECF and Homologacao are true for the
            // dealer.
            if (revendaModulo.UsaPAFECF(request.Empresa, request.Revenda))
            {
                if (revendaModulo.Homologacao(request.Empresa, request.Revenda))
                {

                    var pecPecaBalcaoCanceladaModulo = new PecPecaBalcaoCanceladaModulo();
                    // The value is converted to double, a null discount becomes 0, the flags are
                    // 'A' and 'S', and the timestamp comes from the database clock.
                    pecPecaBalcaoCanceladaModulo.IncluiItemPaf(request.Empresa, request.Revenda, request.Usuario, request.NroLancamento,
                        servico.Contato, servico.Servico, servico.Quantidade, (double)servico.ValorServico, servico.ValDesconto.GetValueOrDefault(), 'A', 'S', funcoesGerais.DataHoraBD());
                }
            }
            if(revendaModulo.Marca == "TOYO")
            {
                // Selrozo dealerships get an "IOS" event for the order's contact.
                new ToyEventoModulo(request.Empresa, request.Revenda).InserirToyEventoDCheck(os.Contato, "IOS", null);
            }


            // The message is fixed: "Serviço alterado com sucesso!".
            return $"{ "Serviço" } alterado com sucesso!";
        }

        public TelaPecaShowResult TelaPecaShow(TelaPecaShowRequest request)
        {
            var results = new TelaPecaShowResult();
            var revendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var revendaModel = revendaModulo.ObterGerRevenda(request.Empresa, request.Revenda);
            var urlElsapro = new VwbParametroModulo().UrlElsapro(request.Empresa, request.Revenda);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var os = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);
            // The selected part is searched only among the parts of the request's contact, matched
            // by launch number.
            var itemSelecionado = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato).Find(x => x.NroLancamento == request.NroLancamento);
            var totalizadorReponse = ofiOrdemServicoModulo.ObterTotalizadorOrdemServico(new OfiOrdemServicoRequest { CodigoEmpresa = request.Empresa, CodigoRevenda = request.Revenda, CodigoUsuario = request.Usuario, NumeroOS = request.NroOs });
            // Only the first totalizer entry is passed to FechaOsVencida.
            var totalizador = totalizadorReponse.ListaItems[0];
            // With os null, the lifted comparison null != 'F' is true, so a missing order alone
            // does not disable the actions; only situation 'F' or a true FechaOsVencida does.
            var enabled = os?.SituacaoLancamento != (int?)'F' && !FechaOsVencida(itemSelecionado.TipoServicoOs, totalizador);

            // Each of these sixteen flags starts from the same value; the statements below then
            // override individual ones.
            results.BloquearPecaEnabled = enabled;
            results.DesbloquearPecaEnabled = enabled;
            results.AlterarMecanicoEnabled = enabled;
            results.AlterarPrecoUnitarioPecaEnabled = enabled;
            results.AtualizarPrecoUnitarioPecaEnabled = enabled;
            results.DetalhesEnabled = enabled;
            results.RelacaoDePecasEnabled = enabled;
            results.RelatorioSeparacaoPecasEnabled = enabled;
            results.ExcluirPecaEnabled = enabled;
            results.DevolverPecaEnabled = enabled;
            results.TransfereTerceirosAlocadoEnabled = enabled;
            results.AlterarNroSgEnabled = enabled;
            results.PecaExternaEnabled = enabled;
            results.TransferirItemOsEnabled = enabled;
            results.RentabilidadeIndividualEnabled = enabled;
            results.RentabilidadeGrupoEnabled = enabled;

            // Deletion also needs permission 439, but that is asked only when enabled is true;
            // otherwise it stays false.
            if (enabled)
                results.ExcluirPecaEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 439);
            // The mechanic change depends on permission 324 alone and replaces the baseline even
            // when enabled is false.
            results.AlterarMecanicoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 324);

            // The claim column is shown only for warranty or review orders when an Elsapro URL is
            // set and the brand is VW of type "A" or Valvivia.
            results.ColunaClaimNoIlsVisible = os != null && (os.ServicoGarantia >= 1 || os.ServicoRevisao >= 1) && !string.IsNullOrEmpty(urlElsapro) && ((revendaModulo.Marca == "VW" && revendaModulo.TipoMarca == "A") || revendaModulo.Marca == "VALVIVIA");
            results.AlterarNroSgVisible = results.ColunaClaimNoIlsVisible;
            // Visibility accepts any code of 1 or more, but enabling needs exactly 1, 8 or 9. For
            // example, ServicoGarantia 2 shows the action disabled. This also replaces the
            // baseline value set for this flag.
            results.AlterarNroSgEnabled = os != null && (os.ServicoGarantia == 1 || os.ServicoGarantia == 8 || os.ServicoGarantia == 9 || os.ServicoRevisao == 1 || os.ServicoRevisao == 8 || os.ServicoRevisao == 9);

            // The external-part action copies both the visibility and the enabled state of the SG
            // number action.
            results.PecaExternaVisible = results.AlterarNroSgVisible;
            results.PecaExternaEnabled = results.AlterarNroSgEnabled;
            results.PecaExternaCaption = "Marcar Peça como Externa";
            // A non-null PecaExternaIls means the part is already external, so the caption offers
            // the reverse.
            if (itemSelecionado != null && itemSelecionado.PecaExternaIls != null)
                results.PecaExternaCaption = "Marcar Peça como Interna";

            // True when ServicoInterno is 1, 8 or 9 and the dealer uses empenho. It is a separate
            // flag and changes no other flag here.
            results.TodasOpcoesDisabled = os != null && new[] { 1, 8, 9 }.Contains(os.ServicoInterno) && new GmaParametroRevendaModulo().UtilizaEmpenho(request.Empresa, request.Revenda);
            // These three actions are forced on here and overwrite everything decided above.
            results.AlterarPrecoUnitarioPecaEnabled = true;
            results.AtualizarPrecoUnitarioPecaEnabled = true;
            results.TransferirItemOsEnabled = true;

            // Under ServiceBox PSA, four flags depend only on PsaFfTipo being 1, and a missing
            // item counts as false. This replaces the forced true values and the permission-based
            // delete flag.
            if (new GerProjetosModulo().UtilizaServiceBoxPsa(request.Empresa, request.Revenda, request.Usuario, revendaModel.Marca, revendaModel.TipoMarca))
            {
                bool utilizaServiceBoxPsa = itemSelecionado?.PsaFfTipo == 1;
                results.AlterarPrecoUnitarioPecaEnabled = utilizaServiceBoxPsa;
                results.AtualizarPrecoUnitarioPecaEnabled = utilizaServiceBoxPsa;
                results.ExcluirPecaEnabled = utilizaServiceBoxPsa;
                results.PecaExternaEnabled = utilizaServiceBoxPsa;
            }

            // This check runs last, so for the "SCA" brand the transfer action is always off.
            if(revendaModel.Marca == "SCA")
            {
                results.TransferirItemOsEnabled = false;
            }
            return results;
        }

        public TelaServicoShowResult TelaServicoShow(TelaServicoShowRequest request)
        {
            var result = new TelaServicoShowResult();
            var revendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var revendaModel = revendaModulo.ObterGerRevenda(request.Empresa, request.Revenda);
            var requisicaoServicoTerceirosModulo = new OfiRequisicaoServicoTerceirosModulo();
            // This one setting drives three column flags and the starting state of the NF
            // remittance action.
            var usaRequisicaoServicoTerceiro = requisicaoServicoTerceirosModulo.UsaRequisicaoServicoTerceiro(request.Empresa, request.Revenda);
            var urlElsapro = new VwbParametroModulo().UrlElsapro(request.Empresa, request.Revenda);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var os = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);
            // Same visibility rule as the parts screen: a warranty or review code of at least 1,
            // an Elsapro URL, and brand "VW" type "A" or "VALVIVIA".
            result.ColunaClaimNoIlsVisible = os != null && (os.ServicoGarantia >= 1 || os.ServicoRevisao >= 1) && !string.IsNullOrEmpty(urlElsapro) && ((revendaModulo.Marca == "VW" && revendaModulo.TipoMarca == "A") || revendaModulo.Marca == "VALVIVIA");
            result.ColunaServicoTerceiroVisible = usaRequisicaoServicoTerceiro;
            result.ColunaNroRequisicaoServVisible = usaRequisicaoServicoTerceiro;
            result.ColunaDescricaoSituacaoVisible = usaRequisicaoServicoTerceiro;
            result.AlterarNroSgVisible = result.ColunaClaimNoIlsVisible;
            // Enabling needs the exact codes 1, 8 or 9, while visibility only needs a code of at
            // least 1.
            result.AlterarNroSgEnabled = os != null && (os.ServicoGarantia == 1 || os.ServicoGarantia == 8 || os.ServicoGarantia == 9 || os.ServicoRevisao == 1 || os.ServicoRevisao == 8 || os.ServicoRevisao == 9);
            result.TodasOpcoesDisabled = os != null && new[] { 1, 8, 9 }.Contains(os.ServicoInterno) && new GmaParametroRevendaModulo().UtilizaEmpenho(request.Empresa, request.Revenda);

            // Each of these twelve flags starts true; the later blocks switch off what does not
            // apply.
            result.AbrirServicoEnabled = true;
            result.ExcluirServicoEnabled = true;
            result.BloquearServicoEnabled = true;
            result.DesbloquearServicoEnabled = true;
            result.AlterarDescricaoEnabled = true;
            result.AlterarMecanicoEnabled = true;
            result.AlterarServicoEnabled = true;
            result.AlterarValorUnitarioEnabled = true;
            result.AlterarTempoEnabled = true;
            result.DetalhesEnabled = true;
            result.ExcluirServicoSeguroEnabled = true;
            result.NfRemServTerceiroEnabled = true;

            // The selected service is found by launch number in the order's full service list.
            var itemSeleciondado = ofiOrdemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs).Find(x => x.NroLancamento == request.NroLancamento);
            // Under ServiceBox PSA, six flags follow PsaFfTipo being 1.
            if (new GerProjetosModulo().UtilizaServiceBoxPsa(request.Empresa, request.Revenda, request.Usuario, revendaModel.Marca, revendaModel.TipoMarca))
            {
                bool utilizaServiceBoxPsa = itemSeleciondado.PsaFfTipo == 1;
                result.ExcluirServicoEnabled = utilizaServiceBoxPsa;
                result.AlterarDescricaoEnabled = utilizaServiceBoxPsa;
                result.AlterarServicoEnabled = utilizaServiceBoxPsa;
                result.AlterarValorUnitarioEnabled = utilizaServiceBoxPsa;
                result.AlterarTempoEnabled = utilizaServiceBoxPsa;
                result.ExcluirServicoSeguroEnabled = utilizaServiceBoxPsa;
            }
            result.NfRemServTerceiroEnabled = usaRequisicaoServicoTerceiro;
            if (result.NfRemServTerceiroEnabled)
            {
                var requisicao = requisicaoServicoTerceirosModulo.BuscaRequisicaoPeloServicoController(request.Empresa, request.Revenda, request.NroOs, request.NroLancamento);
                // The action stays on only when a requisition with a positive number exists. The
                // caption says "Entrada" when its Situacao is 'F' and "Saída" otherwise. Without a
                // requisition the action is turned off and no caption is set.
                if (requisicao != null && requisicao.NroRequisicaoServ > 0)
                {
                    result.NfRemServTerceiroCaption = "Solicitar NF Remessa de " + (requisicao.Situacao == 'F' ? "Entrada" : "Saída") + " Serviço Terceiro";
                }
                else
                {
                    result.NfRemServTerceiroEnabled = false;
                }

            }
            // A standard solicitation service ('S') turns off opening and seven related actions.
            // This runs after the PSA block, so it decides AlterarDescricao, AlterarServico and
            // AlterarTempo; with PsaFfTipo 2 and 'N', AlterarServicoEnabled ends true while
            // ExcluirServicoEnabled stays false.
            result.AbrirServicoEnabled = !(itemSeleciondado.SolicitacaoServPadrao == 'S');
            result.BloquearServicoEnabled = result.AbrirServicoEnabled;
            result.DesbloquearServicoEnabled = result.AbrirServicoEnabled;
            result.AlterarDescricaoEnabled = result.AbrirServicoEnabled;
            result.AlterarMecanicoEnabled = result.AbrirServicoEnabled;
            result.AlterarServicoEnabled = result.AbrirServicoEnabled;
            result.AlterarTempoEnabled = result.AbrirServicoEnabled;
            result.DetalhesEnabled = result.AbrirServicoEnabled;
            return result;
        }

        /// <summary>
        /// Shown only for Lorneren dealerships of type "M" with UTILIZA_CHECKIN set to 'S' and a
        /// mobile licence identification of 'S'. Evaluation stops at the first false condition, so
        /// the parameter and licence lookups run only for Lorneren type "M".
        /// </summary>
        public bool HabilitaBotaoCheckinOficina(int empresa, int revenda, string marca, string tipoMarca, System.Data.Common.DbTransaction transaction = null)
        {
            // The caller's transaction reaches only the UTILIZA_CHECKIN lookup; the licence check
            // is called without it.
            return CNPMarcas.VerificaMarca(marca, "HOND")
                       && tipoMarca == "M"
                       && ofiParametroModulo.ObterParametroOficina(empresa, revenda, "UTILIZA_CHECKIN", transaction: transaction) == "S"
                       && new MobLicencaModulo().ObterIdentificacao() == "S";
        }

        public void AplicaPercentualDescontoScania(ref ManutencaoAtendimentoServicosItem servico, System.Data.Common.DbTransaction transaction)
        {
            // The service type comes from the solicitation the item belongs to, read inside the
            // caller's transaction.
            OfiSolicitacaoResponse solicitacao = ofiSolicitacaoModulo.ObterTipoServicoSolicitacao(servico.Empresa, servico.Revenda, (int)servico.Contato, servico.NroSolicitacao, transaction);
            // The category is looked up by the item's service code for its company.
            int categoriaServico = ofiServicoModulo.ObterCategoriaServico(servico.Empresa, servico.Servico, transaction);
            ScaTipoServicoDescontoServBaseModel tipoServicoDescontoRequest = new ScaTipoServicoDescontoServBaseModel
            {
                Empresa = servico.Empresa,
                Revenda = servico.Revenda,
                TipoServico = solicitacao.TipoServico,
                CategoriaServico = categoriaServico
            };

            // The discount row is keyed by company, dealer, service type and category.
            ScaTipoServicoDescontoServModel tipoServicoDescontoResponse = scaTipoServicoDescontoServService.ObterRegistroScaTipoServicoDescontoServ(
                tipoServicoDescontoRequest
            );

            // Without a row, or with a discount of zero or less, the unit price is left unchanged.
            if (tipoServicoDescontoResponse != null && tipoServicoDescontoResponse.PerDesconto > 0)
            {
                // The reduction is ValUnitario × (PerDesconto / 100), and it is subtracted from
                // the same field the caller passed by ref.
                double valor = servico.ValUnitario * (tipoServicoDescontoResponse.PerDesconto / 100);
                servico.ValUnitario = servico.ValUnitario - valor;
            }
        }

        public void AplicaFatorGarantiaScania(ref ManutencaoAtendimentoServicosItem servico, System.Data.Common.DbTransaction transaction)
        {
            // A null or non-positive factor leaves the unit price as it is.
            if (servico.FatorGarantiaScania != null && servico.FatorGarantiaScania > 0)
            {
                double valor = servico.ValUnitario;
                // The amount subtracted is ValUnitario × (FatorGarantiaScania / 100), written back
                // to the item passed by ref.
                valor = valor * (servico.FatorGarantiaScania / 100).Value;
                servico.ValUnitario = servico.ValUnitario - (double)valor;
            }
        }


        #endregion
    }
}
