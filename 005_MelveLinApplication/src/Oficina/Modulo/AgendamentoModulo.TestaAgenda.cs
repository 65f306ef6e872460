/*
 * Builds the control state for the workshop scheduling screen and checks whether a vehicle may be
 * scheduled again. FormCreate and FormShow fill the ControleInputVisiveis model on a response
 * passed by ref, using brand code, brand type, permission checks and per-dealer parameters. Both
 * create the model when it is null, so either may run first. TestaAgenda works out a chassis,
 * finds any open revision contact, then calls ValidaVeiculoAgendamento, which looks for an open
 * scheduled attendance and, when multiple scheduling is allowed, hands over to
 * ValidaMultiploAgendamento. Questions are raised by throwing BeltaroException with a yes/no
 * dialog, and the answer is read back from PerguntaVeiculoAgendado or
 * PerguntaEncerrarContatoRevisao on a later call; FechaContatoRevisao then closes the revision
 * contact.
 */
using MelveLin.Infra.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Sets which scheduling screen controls are shown or enabled, by brand, brand type and
        /// user permission. Later blocks override earlier ones, so keep the order: for TOYO,
        /// Reagendar/Excluir are disabled after the permission checks, and CkbStatusVisible is set
        /// after the RENNOTIA block.
        /// </summary>
        private void FormShow(ref IniciarAgendamentoResponse response, IniciarAgendamentoRequest request,
            GerRevendaModulo gerRevendaModulo, string marca, string tipoMarca)
        {
            // Helper for the two kinds of permission check used below: PermissaoFuncao takes the
            // user and a numeric function code, and PermissaoMenu also takes empresa and revenda.
            var funcoes = new MelveLin.Geral.FuncoesGerais();
            // The model is created only when missing, so flags already set on this response, for
            // example by FormCreate, are kept.
            if (response.ControleInputVisiveis == null)
            {
                response.ControleInputVisiveis = new ControleInputVisivelAgendamentoModel();
            }

            // This is only ever set to true here, so for other brands the flag keeps whatever
            // value the model already had.
            if (marca == "TOYO")
            {
                response.ControleInputVisiveis.PesquisaContatoVisible = true;
            }
            if (!request.NovaTelaAgendamentos)
            {
                response.ControleInputVisiveis.CkbHoraTerminoVisible = true;
            }

            // Each Enabled flag copies its permission result directly, so a user without the
            // permission sees the button disabled.
            response.ControleInputVisiveis.BtnAlteraClienteEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 659);
            response.ControleInputVisiveis.BtnConfirmarEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 335);
            response.ControleInputVisiveis.BtnAgendadoPorEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 884);
            // One permission result is stored once and reused for the save, request-save and
            // register buttons.
            var permissao315 = funcoes.PermissaoFuncao(request.UsuarioLogado, 229);
            // These two flags can still be forced to false further down by the TOYO block.
            response.ControleInputVisiveis.BtnReagendarEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 410);
            response.ControleInputVisiveis.BtnExcluirEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 96);
            response.ControleInputVisiveis.BtnSalvarEnabled = permissao315;
            response.ControleInputVisiveis.BtnGravaSolicitacaoEnabled = permissao315;
            response.ControleInputVisiveis.BtnExluirSolEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 321);
            response.ControleInputVisiveis.BtnRegistraEnabled = permissao315;
            response.ControleInputVisiveis.RadIniciativaEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 465);

            // The same VW type A or Valvivia test appears again further down and in FormCreate;
            // each of those copies must be changed together.
            if ((marca == "VW" && tipoMarca == "A") || marca == "VALVIVIA")
            {
                response.ControleInputVisiveis.BtnClassificaCondicaoEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 716);
                response.ControleInputVisiveis.BtnClassificaCondicaoVisible = true;
                response.ControleInputVisiveis.GrupoManutencaoVWVisible = true;
            }
            // The caption defaults to "GWM", and only the NISS branch replaces it. Visibility is
            // set only in the GM and NISS branches.
            response.ControleInputVisiveis.BtnGwmCaption = "GWM";
            if (marca == "GM")
            {
                // Both checks must pass: the IGG product must be licensed for the empresa, and the
                // GM parameter must return exactly 83. A null or any other value leaves the three
                // GWM controls as they were.
                if (ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "IGG"))
                {
                    Int32? utilizaGwm = new GmcParametroModulo().VerificaUtilizaGwm(request.Empresa, request.Revenda);
                    if (utilizaGwm == 83)
                    {
                        response.ControleInputVisiveis.BtnPergAdicGWMVisible = true;
                        response.ControleInputVisiveis.CkbRecCliGWMVisible = true;
                        response.ControleInputVisiveis.BtnGwmVisible = true;
                    }
                }
            }
            else
            {
                if (marca == "NISS")
                {
                    // For NISS the same GWM button is reused as a vehicle lookup, with its own
                    // caption.
                    if (new NisParametroModulo().UtilizaDrabetixDi(request.Empresa, request.Revenda))
                    {
                        response.ControleInputVisiveis.BtnGwmVisible = true;
                        response.ControleInputVisiveis.BtnGwmCaption = "Consulta Veículos Drabetix";
                    }
                }
            }
            response.ControleInputVisiveis.BtnClienteVisible = funcoes.PermissaoMenu(55910, request.Empresa, request.Revenda, request.UsuarioLogado);
            // MostraAgendamento receives both response and request by ref. It runs before the
            // recall and PPS checks below, which read response.Chassi, and anything it sets can be
            // overwritten by the later assignments.
            MostraAgendamento(ref response, ref request);
            // The policy index and its permission apply only when the dealer uses price policy. A
            // null PoliticaUnica selects index 0.
            PecParametroPoliticaModel politica = new PecParametroModulo().VerificaPolitica(request.Empresa, request.Revenda, request.UsuarioLogado);

            if (politica.UsaPoliticaPreco)
            {
                response.ControleInputVisiveis.CkbPoliticaItemIndex = politica.PoliticaUnica ?? 0;
                response.ControleInputVisiveis.CkbPoliticaEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 249);
            }
            if (marca == "ZENTEMEX")
            {
                response.ControleInputVisiveis.QuestionariodeDiagnosticoZentemexVisible = true;
                response.ControleInputVisiveis.N1Visible = true;
            }
            // The passage notice is computed for every brand from empresa, revenda and client.
            response.AvisoPassagem = AvisoPassagemSelrozo(request.Empresa, request.Revenda, request.Cliente);
            // The recall check is skipped when the last menu called was 70100; otherwise it uses
            // the chassis now held in the response.
            if (request.UltimoMenuChamado != 70100)
            {
                response.MostraRecall = MostraRecall(request.Empresa, request.Revenda, response.Chassi);
            }

            // This runs before the four unconditional assignments below. Those assignments win
            // over anything it sets for the wash checkbox, the cancel button or the status
            // checkbox and caption.
            VerificaSeBloqueiaTela(ref response, request.UsuarioLogado, marca, request.UltimoMenuChamado);

            response.ControleInputVisiveis.CkbLavarCarroVisible = true;
            // Uses the same permission code as BtnExcluirEnabled, but unlike that flag it is not
            // reset by the TOYO block.
            response.ControleInputVisiveis.BtnCancelaAgenEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 96);
            // This is the default. RENNOTIA type C swaps it for its own status checkbox, and TOYO
            // hides it later; all other brands keep true.
            response.ControleInputVisiveis.CkbStatusVisible = true;
            response.ControleInputVisiveis.StatusAgendamentoCaption = "Status do Agendamento (274)";

            if (marca == "RENNOTIA" && tipoMarca == "C")
            {
                response.ControleInputVisiveis.MenudeSintomas1Visible = true;
                response.ControleInputVisiveis.CkbAgendamentoVisible = true;
                response.ControleInputVisiveis.StatusAgendamentoCaption = "Tipo Contato";
                response.ControleInputVisiveis.CkbStatusVisible = false;
                response.ControleInputVisiveis.CkbStatusRennotiaVisible = true;
            }
            VwbParametroModulo vwbParametroModulo = new VwbParametroModulo();
            // The PPS revision button needs both a user and a password. A null result gives false
            // through the null-conditional operators.
            var UserIPps = vwbParametroModulo.RetornaUsuarioSenhaPps(request.Empresa, request.Revenda);
            response.ControleInputVisiveis.BtnPpsRevisaoVisible = !string.IsNullOrEmpty(UserIPps?.UsuariosPps) && !string.IsNullOrEmpty(UserIPps?.SenhaPps);
            // The alert is appended after a CRLF. If MensagemAlerta was null, C# concatenation
            // treats it as empty, so the message then starts with the line break.
            if (!string.IsNullOrEmpty(response.Chassi) && response.ControleInputVisiveis.BtnPpsRevisaoVisible)
            {
                response.MensagemAlerta += "\r\n" + VerificaChassiPps(request.Empresa, request.Revenda, response.Chassi);
            }
            // These are plain comparisons, so they also write false or the default caption for
            // every other brand. RALRETOR gets the towed checkbox but keeps the "É Serviço
            // Expresso" caption.
            response.ControleInputVisiveis.CkbVeiculoRebocadoVisible = marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP";
            response.ControleInputVisiveis.CkbServicoExpressoCaption = marca == "JEEP" || marca == "CHRY" ? "Mopar Express Lane" : "É Serviço Expresso";

            // Both branches set the same ten visibility flags. The else branch leaves
            // CkbStatusVisible and the reschedule/delete Enabled flags as computed earlier.
            if (marca == "TOYO")
            {
                response.ControleInputVisiveis.BtnReagendarEnabled = false;
                response.ControleInputVisiveis.BtnExcluirEnabled = false;
                response.ControleInputVisiveis.MelhorPeriodoVisible = false;
                response.ControleInputVisiveis.RetornoVisible = false;
                response.ControleInputVisiveis.CkbTesteRodagemVisible = false;
                response.ControleInputVisiveis.CheckspmcVisible = false;
                response.ControleInputVisiveis.CkbTipoContatoVisible = false;
                response.ControleInputVisiveis.CkbSubTipoContatoVisible = false;
                response.ControleInputVisiveis.TipoRevisaoVisible = false;
                response.ControleInputVisiveis.CkbStatusVisible = false;
                response.ControleInputVisiveis.AlteracoesDeptoVisible = false;
                response.ControleInputVisiveis.StatusAgendamentoVisible = false;
                response.ControleInputVisiveis.CkbPoliticaVisible = false;
            }
            else
            {
                response.ControleInputVisiveis.MelhorPeriodoVisible = true;
                response.ControleInputVisiveis.RetornoVisible = true;
                response.ControleInputVisiveis.CkbTesteRodagemVisible = true;
                response.ControleInputVisiveis.CheckspmcVisible = true;
                response.ControleInputVisiveis.CkbTipoContatoVisible = true;
                response.ControleInputVisiveis.CkbSubTipoContatoVisible = true;
                response.ControleInputVisiveis.TipoRevisaoVisible = true;
                response.ControleInputVisiveis.AlteracoesDeptoVisible = true;
                response.ControleInputVisiveis.StatusAgendamentoVisible = true;
                response.ControleInputVisiveis.CkbPoliticaVisible = true;
            }
            if ((marca == "VW" && tipoMarca == "A") || marca == "VALVIVIA")
            {
                response.ControleInputVisiveis.DescrioDetalhada4911Visible = true;
                response.ControleInputVisiveis.Mdiafotoudioevdeo1Visible = true;
                // ForcarSalvarAgendamento is set here and nowhere else in these methods, only for
                // VW type A or Valvivia.
                response.ForcarSalvarAgendamento = true;
            }
            if (marca == "NISS")
            {
                response.ControleInputVisiveis.BtnConsultaRecallDrabetixVisible = true;
                // Loads scheduling data for request.Contato. The SB button is visible only when an
                // IdAgendamentoSB exists and enabled only when Posicao is 78. A null result gives
                // false for both flags.
                var agenda = new OfiAtendimentoModulo().ObterDadosAgendamento(request.Empresa, request.Revenda, request.Contato);
                response.ControleInputVisiveis.BtnConfirmacaoSbVisible = !string.IsNullOrEmpty(agenda?.IdAgendamentoSB);
                response.ControleInputVisiveis.BtnConfirmacaoSbEnabled = agenda?.Posicao == 78;
            }
            if (marca == "RALRETOR" || marca == "JEEP" || marca == "CHRY")
            {
                // The dealer check returns a char, and only 'S' turns on the Lanreria integration
                // and its two controls.
                if (gerRevendaModulo.RevendaVendeOutraMarca(request.Empresa, request.Revenda) == 'S')
                {
                    response.ControleInputVisiveis.IntegraAgendaLanreria = true;
                    response.ControleInputVisiveis.CbbSolicitacaoLanreriaVisible = true;
                    response.ControleInputVisiveis.SolicitacaoLANRERIAVisible = true;
                }
            }

        }

        /// <summary>
        /// Sets the initial control state. The dropdown list is always replaced, and is empty
        /// except for VW type A and Valvivia.
        /// </summary>
        public void FormCreate(ref IniciarAgendamentoResponse response, IniciarAgendamentoRequest request, string marca,
            string tipoMarca)
        {
            var funcoes = new MelveLin.Geral.FuncoesGerais();

            response.DescricoesDropDown = new List<GerTabelasLista>();
            if (response.ControleInputVisiveis == null)
            {
                response.ControleInputVisiveis = new ControleInputVisivelAgendamentoModel();
            }
            RenParametroModulo renParametroModulo = new RenParametroModulo();
            // Because && short-circuits, the checklist parameter is queried only for RENA,
            // although the parameter module is created for every brand.
            if (marca == "RENA" && renParametroModulo.UtilizarCheckList(request.Empresa, request.Revenda))
            {
                response.ControleInputVisiveis.BtnChecklistVisible = true;
            }
            if ((marca == "VW" && tipoMarca == "A") || marca == "VALVIVIA")
            {
                // For VW type A or Valvivia the empty list is replaced by the VW configurations,
                // and the additional-information mode is set to 1.
                response.DescricoesDropDown = new OfiAtendimentoModulo().CarregaConfiguracoesVw();
                response.DropDownDescVwVisivel = true;
                response.ControleInputVisiveis.TipoInformacoesAdicionais = 1;
            }

            response.ControleInputVisiveis.BtnFichaEnabled = funcoes.PermissaoMenu(70430, request.Empresa, request.Revenda, request.UsuarioLogado);
            response.ControleInputVisiveis.CkbStatusEnabled = funcoes.PermissaoFuncao(request.UsuarioLogado, 274);
            // The revisions button depends only on the CRP product being licensed for the empresa,
            // not on brand or user.
            response.ControleInputVisiveis.BtnRevisoesVisible = ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "CRP");

            // The telephony parameters are built for the empresa, the revenda and the logged user
            // as salesperson. The call and conference buttons follow its Operacoes flags.
            var parametrosCentralTelefonica = new CentralTelefonicaModulo().AtualizaParametros(new CentralTelefonicaConstructorModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                UsuarioVendedor = request.UsuarioLogado
            });
            response.ControleInputVisiveis.BtnChamarClienteVisible = parametrosCentralTelefonica.Operacoes.RealizarChamada;
            response.ControleInputVisiveis.BtnConferenciaVisible = parametrosCentralTelefonica.Operacoes.Conferencia;

            if ((marca == "VW" && tipoMarca == "A") || marca == "VALVIVIA")
            {
                // The ELSA button appears when a URL is configured. The PPS button here comes from
                // GerParametroPPSModulo, separate from the PPS revision button FormShow sets from
                // VWB credentials.
                response.ControleInputVisiveis.BtnElsaVisible = !string.IsNullOrEmpty(new VwbParametroModulo().UrlElsapro(request.Empresa, request.Revenda));
                response.ControleInputVisiveis.BtnPpsVwVisible =
                    new GerParametroPPSModulo().UtilizaPPS(request.Empresa, request.Revenda);
            }
            // Like the other direct comparisons here, these write false for non-matching brands,
            // while the if-blocks only ever set flags to true.
            response.ControleInputVisiveis.SolicitacoesColunaCccVisible = marca == "FORD";
            response.ControleInputVisiveis.BtnPreOsVisible = marca == "ZENTEMEX";
            if (marca == "DRARORO")
            {
                response.ControleInputVisiveis.TabelaDraroroVisible = true;
            }
            if (marca == "TOYO")
            {
                response.ControleInputVisiveis.CkbRevisaoNaMedidaVisible = true;
                response.ControleInputVisiveis.CkkRevisaoExpressaVisible = true;
                response.ControleInputVisiveis.RetrabalhoTabVisible = true;
                response.ControleInputVisiveis.CkbRetrabalhoVisible = true;
                response.ControleInputVisiveis.CkbLqsVisible = true;
                response.ControleInputVisiveis.SelOsServicoVisible = true;
                response.ControleInputVisiveis.SelOsOrigemVisible = true;
                response.ControleInputVisiveis.OsOrigemVisible = true;
                response.ControleInputVisiveis.OsServicoOrigemVisible = true;
                response.ControleInputVisiveis.BtnSelOSOrigemVisible = true;
                response.ControleInputVisiveis.BtnSelServicoOrigemVisible = true;
            }
            // 200 is the default limit, and it is overwritten with 180 when the brand is RENA.
            response.ControleInputVisiveis.ObservacaoMaxLength = 200;
            if (marca == "RENA")
            {
                response.ControleInputVisiveis.ReclameClienteRenaultVisible = true;
                response.ControleInputVisiveis.ObservacaoMaxLength = 180;
            }
            if (marca == "RENNOTIA" && tipoMarca == "C")
            {
                response.ControleInputVisiveis.KmAtualCaption = "KM/HR";
            }
            else
            {
                response.ControleInputVisiveis.KmAtualCaption = "Km Atual";
            }
            response.ControleInputVisiveis.BtnAlocacaoVisible = marca == "SCA";
        }
        /// <summary>
        /// Public entry point. The result starts as true and stays true unless a validation sets it
        /// false. With neither plate nor chassis, it returns true without any lookup.
        /// </summary>
        public TestaAgendaResult TestaAgenda(TestaAgendaRequest request)
        {
            var result = new TestaAgendaResult();

            int empresaRevisao = 0;
            int revendaRevisao = 0;
            long contatoRevisao = 0;
            result.Result = true;
            if (!string.IsNullOrEmpty(request.Placa) || !string.IsNullOrEmpty(request.Chassi))
            {
                //Busca informações de contato aberto na revisão de um veiculo.
                var chassi = request.Chassi;
                // With only a plate, the chassis comes from the follow-up record for that plate.
                // If no record is found, chassi stays null and the revision lookup is skipped.
                if (string.IsNullOrEmpty(request.Chassi))
                {
                    chassi = new OfiFichaSeguimentoModulo().ObterFichaSeguimentoPlaca(request.Placa)?.Chassi;
                }

                if (!string.IsNullOrEmpty(chassi))
                {
                    // Passes Cliente, or 0 when it is null, with fixed codes 'R' and 'A'. When a
                    // contact is found, its keys are kept; otherwise contatoRevisao stays 0, which
                    // means no revision contact below.
                    var consultaContatoRevisao = new CacContatoModulo().ObterContatoCliente(chassi, request.Cliente ?? 0, 'R', 'A');
                    if (consultaContatoRevisao != null)
                    {
                        empresaRevisao = consultaContatoRevisao.Empresa;
                        revendaRevisao = consultaContatoRevisao.Revenda;
                        contatoRevisao = consultaContatoRevisao.Contato;
                    }
                }

                //Testa agendamento do veículo em aberto
                var placa = request.Placa?.Trim();

                // The result is passed by ref and may be set false here. If a confirmation
                // exception is thrown inside, the revision-contact step below does not run on this
                // call.
                ValidaVeiculoAgendamento(ref result, request, empresaRevisao, revendaRevisao, contatoRevisao, chassi, placa);

                //encerra contato de revisão, caso o mesmo esteja aberto.
                if ((request.ContatoOrigem ?? 0) == 0 && contatoRevisao > 0)
                {
                    // Runs only without an origin contact and with a revision contact found. With
                    // no answer yet, it throws code 208 carrying a yes/no question. "S" closes the
                    // contact, and any other answer throws.
                    if (string.IsNullOrEmpty(request.PerguntaEncerrarContatoRevisao))
                    {
                        string question = $"Cliente possui contato de revisão aberto.Encerrar?";
                        var request1 = ConfiguracoesComunsDeDialogo.PerguntaSimNao(question);

                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", request1);
                    }
                    else if (request.PerguntaEncerrarContatoRevisao == "S")
                    {
                        // Type 1 makes FechaContatoRevisao use AgendaMotivoFecContato as the
                        // reason and 'P' as the providence subtype.
                        FechaContatoRevisao(empresaRevisao, revendaRevisao, contatoRevisao, 1, request.Usuario);
                    }
                    else
                    {
                        throw new BeltaroException("Ação não realizada", null, 412, "", null);
                    }

                }

            }
            return result;
        }

        private void ValidaVeiculoAgendamento(ref TestaAgendaResult result, TestaAgendaRequest request, int empresaRevisao,
            int revendaRevisao, long contatoRevisao, string chassi, string placa)
        {
            // The current attendance for request.Contato is loaded only to read its Status further
            // down.
            var consultaAtendimento = new OfiAtendimentoModulo().ObterAtendimento(request.Empresa, request.Revenda, request.Contato);
            // Read only for MultiploAgendamento, which decides whether a found schedule blocks or
            // asks.
            var modParametro = new OfiParametroModulo(request.Empresa, request.Revenda);
            if (!string.IsNullOrEmpty(chassi) || !string.IsNullOrEmpty(placa))
            {
                // Joins attendances to salespeople to get the consultant name. The shared tail
                // keeps only rows with SITUACAO 0, status other than NC and a scheduling date, and
                // its ordering decides which row Obter receives first.
                var comandoSql = @"Select 
							ATE.EMPRESA Empresa, 
							ATE.REVENDA Revenda, 
							ATE.CONTATO Contato, 
							ATE.PLACA Placa, 
							VEND.NOME Nome,
                              ATE.DTA_AGENDAMENTO DtaAgendamento, 
							  ATE.SITUACAO_AGENDAMENTO SituacaoAgendamento, 
							  ATE.STATUS Status
                         from OFI_ATENDIMENTO ATE, FAT_VENDEDOR VEND ";
                // The where clause filters on plate when one is given. With only a chassis, it
                // filters on chassis alone.
                var comandoWhere = string.IsNullOrEmpty(placa) ? " where ATE.CHASSI = :chassi " : " where ATE.PLACA = :placa ";

                // With both values the clause becomes " where ATE.PLACA = :placa and ATE.CHASSI =
                // :chassi ". With only a chassis it stays chassis-only, and with only a plate it
                // stays plate-only.
                if (!string.IsNullOrEmpty(chassi) && !string.IsNullOrEmpty(placa))
                {
                    comandoWhere += " and ATE.CHASSI = :chassi ";
                }

                var comandoWhereLink = @" and ATE.SITUACAO  = 0
                          and ATE.STATUS <> 'NC'
                          and ATE.DTA_AGENDAMENTO is not null
                          and VEND.EMPRESA  = ATE.EMPRESA
                          and VEND.REVENDA  = ATE.REVENDA
                          and VEND.VENDEDOR = ATE.VENDEDOR_AGENDADO
                        order by ATE.EMPRESA, ATE.REVENDA, ATE.DTA_AGENDAMENTO ";

                // First tries a match on plate plus chassis when a chassis is known. If nothing
                // matches and a plate is given, it retries on plate alone, so a record stored under the same plate with
                // a different or missing chassis is still caught. With no chassis the first query is
                // already the plate-only one, so it is not run again.
                var consulta = DbContext.Obter<AtendimentoAbertoModel>(comandoSql + comandoWhere + comandoWhereLink, new { chassi, placa });

                if (consulta == null && !string.IsNullOrEmpty(placa) && !string.IsNullOrEmpty(chassi))
                {
                    consulta =
                        DbContext.Obter<AtendimentoAbertoModel>(comandoSql + " where ATE.PLACA = :placa " + comandoWhereLink, new { chassi, placa });
                }
                // Nothing is changed when no open scheduled attendance matches.
                if (consulta != null)
                {
                    //Multiplo Agendamento IGUAL a SIM.
                    if (modParametro.MultiploAgendamento == "S")
                    {
                        ValidaMultiploAgendamento(ref result, request, empresaRevisao, revendaRevisao, contatoRevisao, consulta);
                    }
                    else
                    {
                        // A null attendance gives a null Status, which counts as not "NC", so the
                        // check continues.
                        if (consultaAtendimento?.Status != "NC") //esta verificação não faz sentido em um ambiente em que não é multiplo agendamento.
                        {
                            // A null MultiplaAgenda counts as true. Only a new scheduling (Contato
                            // 0) is blocked, and its message names the empresa.revenda and
                            // consultant of the existing schedule.
                            if ((request.MultiplaAgenda ?? true) && request.Contato == 0)
                            {
                                result.Result = false;
                                result.MensagemAlerta = "Este veículo já foi agendado: " +
                                                        $"\r\nRevenda [{consulta.Empresa}.{consulta.Revenda}]" +
                                                        $"\r\nConsultor [{consulta.Nome}]" +
                                                        $"\r\nAgendamento não permitido conforme parâmetro [Permitir agendar mais de um tempo para o mesmo cliente na mesma data] em Oficina - Parâmetros - Módulo - Agenda.";

                                // Asks the caller to close the workshop schedule unless the call
                                // is external; a null ChamadaExterna counts as not external.
                                bool chamadaExterna = request.ChamadaExterna ?? false;
                                if ((!chamadaExterna) && (request.Contato == 0))
                                {
                                    result.FecharAgendaOficina = true;
                                }
                            }
                        }

                    }
                }
            }
        }

        private void ValidaMultiploAgendamento(ref TestaAgendaResult result, TestaAgendaRequest request, int empresaRevisao, int revendaRevisao, long contatoRevisao, AtendimentoAbertoModel consulta)
        {
            // A null scheduling date falls back to DateTime's default, and the "hh" format is
            // 12-hour. That default prints as "01/01/0001 12:00", and a time of 14:30 prints as
            // 02:30.
            var question = "Este veículo já foi agendado: " +
                           $"\r\nRevenda [{consulta.Empresa}.{consulta.Revenda}]" +
                           $"\r\nConsultor [{consulta.Nome}]" +
                           $" \r\nData/Hora [{consulta.DtaAgendamento.GetValueOrDefault().ToString("dd/MM/yyyy hh:mm")}] Prosseguir ? ";

            // The question is thrown with code 209 only for a new scheduling with no answer yet.
            // With Contato non-zero and no answer, the else-if below is reached, because null is
            // not "S", so Result becomes false.
            if (string.IsNullOrEmpty(request.PerguntaVeiculoAgendado) && request.Contato == 0)
            {
                var request1 = ConfiguracoesComunsDeDialogo.PerguntaSimNao(question);
                throw new BeltaroException("Operação necessita de confirmação", "", null, 209, "", request1);
            }
            else if (request.PerguntaVeiculoAgendado != "S")
            {
                // Any answer other than "S" blocks the scheduling. "S" returns without touching
                // the result.
                result.Result = false;

                // encerra contato de revisão, caso o mesmo esteja aberto.
                if (contatoRevisao > 0)
                {
                    // Uses the same code-208 question as TestaAgenda. Here "S" closes the contact
                    // with type 0 and the found schedule's date, while any other answer just falls
                    // through without throwing.
                    if (string.IsNullOrEmpty(request.PerguntaEncerrarContatoRevisao))
                    {
                        string question2 = $"Cliente possui contato de revisão aberto.Encerrar?";
                        var request1 = ConfiguracoesComunsDeDialogo.PerguntaSimNao(question2);

                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", request1);
                    }
                    else if (request.PerguntaEncerrarContatoRevisao == "S")
                    {
                        // Type 0 selects no reason, so Motivo is stored as null, and keeps subtype
                        // 'R'.
                        FechaContatoRevisao(empresaRevisao, revendaRevisao, contatoRevisao, 0, request.Usuario, consulta.DtaAgendamento);
                    }
                }

                bool chamadaExterna = request.ChamadaExterna ?? false;
                if ((!chamadaExterna) && (request.Contato == 0))
                {
                    result.FecharAgendaOficina = true;
                }
            }
        }

        /// <summary>
        /// Every lookup and write shares this module's DbContext and the optional transaction, so a
        /// caller can make them one unit of work. Type 1 or 2 selects a configured reason, and type
        /// 2 also creates an active contact.
        /// </summary>
        public void FechaContatoRevisao(int empresa, int revenda, long contato, int tipo, int usuario,
            DateTime? dataHoraAgenda = default, IDbTransaction transaction = null)
        {
            CacContatoModulo cacContatoModulo = new CacContatoModulo(DbContext);
            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);
            // The attendance is read only to supply the scheduled date for the providence text.
            var consultaAgenda = new OfiAtendimentoModulo(DbContext).ObterAtendimento(empresa, revenda, contato, transaction);
            int motivo = 0;
            bool fechaContato = false;
            string strDeclaracao = "";
            var tipoProvidencia = 'N';
            var subTipoProvidencia = 'N';
            CacParametroModulo configuracoesCentralAtendimento =
                new CacParametroModulo(DbContext);

            var configuracoesCentralAtendimentoCompleta =
                configuracoesCentralAtendimento.ObterRegistroCacParametro(empresa,
                    revenda, transaction);


            // Type 1 uses the close-contact reason and type 2 the branch-scheduling reason. Any
            // other type, or a null setting, leaves motivo 0, which is later written as a null
            // Motivo.
            if (tipo == 1)
            {
                motivo = configuracoesCentralAtendimentoCompleta.AgendaMotivoFecContato ?? 0;
            }
            else if (tipo == 2)
            {
                motivo = configuracoesCentralAtendimentoCompleta.AgendaMotivoAgenFilial ?? 0;
            }

            // A complaint counts as present whenever the lookup returns a value, and that decides
            // whether the contact is finished.
            var possuiReclamacao = cacProvidenciaModulo.BuscaProvidenciaReclamacao(empresa, revenda, contato, transaction).HasValue;

            // Busca informação sobre contato
            CacContatoModel contato1 = cacContatoModulo.ObterDetalheCacContato(empresa, revenda, contato, transaction);
            if (contato1 != null)
            {
                // Computed before FinalizaContato, so it reflects the contact's state on entry; an
                // already finished ('F') contact gets no new providence.
                fechaContato = !(contato1.Situacao == 'F');

                // Without a complaint the contact is finished now and typed 'F', with subtype 'R'
                // for type 0 and 'P' for types 1 and 2. With a complaint it stays open, typed
                // 'N'/'N', and the text gets the "C" prefix.
                if (!possuiReclamacao)
                {
                    //Finaliza contato
                    cacContatoModulo.FinalizaContato(empresa, revenda, contato, DateTime.Now, false, transaction);
                    tipoProvidencia = 'F';
                    subTipoProvidencia = 'R';
                    if (tipo > 0)
                    {
                        subTipoProvidencia = 'P';
                    }
                    strDeclaracao = "Contato encerrado: ";
                }
                else
                {
                    strDeclaracao = "C";
                    tipoProvidencia = 'N';
                    subTipoProvidencia = 'N';
                }
            }

            // Uses the attendance's scheduled date, or now when that date is null. If no
            // attendance is found the text is null and adds nothing to the description. A passed
            // dataHoraAgenda overrides both.
            string dateTimePattern = consultaAgenda?.DtaAgendamento.GetValueOrDefault(DateTime.Now).ToString("dd/MM/yyyy hh:mm");
            if (dataHoraAgenda != null)
            {
                dateTimePattern = ((DateTime)dataHoraAgenda).ToString("dd/MM/yyyy hh:mm");
            }

            // fechaContato can only be true when contato1 was found, so its FormaContato is
            // available here. The providence is passive and forwarded to the same user.
            if (fechaContato)
            {

                //Cria registro na CacProvidencia
                cacProvidenciaModulo.CriaRegistroCacProvidencia(new CacProvidenciaCompletaModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    Providencia = 0,
                    Usuario = usuario,
                    FormaContato = contato1.FormaContato,
                    TentativaValida = 'S',
                    Motivo = motivo == 0 ? (int?)null : motivo,
                    TipoProvidencia = tipoProvidencia,
                    SubTipoProvidencia = subTipoProvidencia,
                    DtaProvidencia = DateTime.Now,
                    DesProvidencia = strDeclaracao + "SERVIÇO AGENDADO NA OFICINA: " + dateTimePattern + $" - Empresa/Revenda: {empresa}.{revenda}",
                    AtivoPassivo = 'P',
                    UsuarioEncaminhado = usuario
                }, transaction);

            }

            // Type 2 creates the active contact even when no providence was written. The calls
            // above pass only 0 and 1.
            if (tipo == 2)
            {
                CriaContatoAtivo(empresa, revenda, contato, usuario, transaction);
            }
        }
    }
}
