/*
 * Computes the service-desk screen configuration and deletes a service request with its dependent
 * records. ConfigurarTelaAtendimento reads the brand, brand type and whether an OS already exists
 * for the contact. It then fills one configuration object in stages, so later stages can overwrite
 * earlier ones. DeletarSolicitacao runs a fixed sequence of checks, child deletions, unlinking,
 * budget cancellation and recall updates, passing the same optional transaction down. DeletarPecas
 * and DeletarServicos are the child-deletion steps it calls.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Veiculo.Modulo;
using System;
using System.Data;
using System.Data.Common;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Seguranca.Modulo;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Financeiro.Compartilhado.Modulo;
using System.Reflection.Emit;
using MelveLin.Oficina.Model;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.DRARORO.Modulos;
using MelveLin.Gerencial.Modulos;
using MelveLin.Application.Fabrica.RENNOTIA.Modulo;
using MelveLin.Application.Fabrica.DRARORO.Modulos;
using MelveLin.Tordavo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Compartilhado;
using System.ServiceModel.Channels;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.DTO.Models.Fabrica.Valvivia;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo :
            BaseModulo,
            IAtendimentoOficinaModulo
    {

        /// <summary>
        /// Builds the visibility and enabled state of the service-desk screen. First come the
        /// defaults, then user permissions, then workshop parameters, and finally brand-specific
        /// overrides. Order matters, because later brand blocks overwrite earlier values; for
        /// example, Selrozo turns off botaoPreOSHabilitado, and Renault with checklist hides the
        /// pre-OS button.
        /// </summary>
        public ConfiguracaoTelaAtendimentoModel ConfigurarTelaAtendimento(ConfigurarTelaAtendimentoModel request)
        {
            // The brand is read once and reused by every brand check below; brand checks that find
            // no match leave the defaults as they are.
            string marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            // The brand type from the dealer record only affects the KM and chassi labels further
            // down; it is also passed to the check-in decision.
            string tipoDaMarca = GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "TIPOMARCA");
            // An OS counts as open when ObterNroOs returns a number above zero for the contact;
            // zero or a negative result means no OS yet.
            bool isOsAberta = ofiOrdemServicoModulo.ObterNroOs(request.Empresa, request.Revenda, request.Contato) > 0;
            // Properties not set below keep their type defaults; for bools this is false, so any
            // flag not switched on stays hidden or disabled.
            var config = new ConfiguracaoTelaAtendimentoModel();

            //campos visiveis de controle:
            config.botaoFuncoesVisivel = true;
            // The revisions button, the ficha lookup button and the functions button are on by
            // default; one brand block later turns all three off.
            config.botaoRevisoesVisivel = true;
            config.botalConsultaFichaVisivel = true;
            // This label is replaced by a brand block further down, so the default only holds for
            // other brands.
            config.botaoQuestionarioTextoLabel = "Questionário";
            config.botaoOrcamentoVisivel = true;
            // Pre-OS is enabled and visible by default; brand blocks may turn off either flag
            // separately.
            config.botaoPreOSHabilitado = true;
            config.botaoPreOSVisivel = true;
            // The workshop check-in flag comes from a separate attendance-module rule that takes
            // both the brand and its type.
            config.botaoCheckinOficina = ofiAtendimentoModulo.UsaCheckInLornerenMotos(request.Empresa, request.Revenda, marca, tipoDaMarca);
            // The description-size field and driver field start visible; later brand blocks can
            // hide them.
            config.campoTamanhoDescricaoProblemaVisivel = true;
            config.campoCondutorVisivel = true;
            // The PP column is shown by default and hidden again in one brand block further down.
            config.gridSolicitacoesColunaPPVisivel = true;
            // These two default columns are swapped for their PAF counterparts when the
            // homologation and PAF-ECF conditions below hold.
            config.gridServicosColunaMaodeobraVisivel = true;
            config.gridPecasColunaCodigoVisivel = true;
            // These are the default labels; the Q/T brand-type rule and one brand block below
            // replace them.
            config.campoKMTextoLabel = "KM";
            config.campoChassiTextoLabel = "Chassi";

            //campos habilitados de controle:
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 51))
                config.campoRentabilidadeVisivel = true;
            // The transactions tab needs permission 79 and also needs no OS yet for the contact,
            // so it disappears once an OS is opened.
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 79) && isOsAberta == false)
                config.abaTransacoesVisivel = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 95))
                config.botaoAutorizacaoHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 97))
                config.menuSolicitacoesVoltarLancamentosRejeitadosVisivel = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 176))
                config.campoDataDeValidadeHabilitado = true;
            // KM is editable with permission 240 only for a new attendance (Contato 0) or while no
            // OS exists. For example, with permission 240, Contato 1234 and an OS number of 55,
            // both conditions fail and KM stays disabled.
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 240) && (request.Contato == 0 || isOsAberta == false))
                config.campoKMHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 250))
                config.campoPoliticaDePrecoHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 466))
                config.campoNroViradaHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 480))
                config.campoClienteFaturamentoPecasHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 491))
                config.abaSolicitacaoDetalhadaHabilitada = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 695))
                config.menuDebitoDepartamentoOutraRevendaHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 713))
                config.botaoNovoHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 751))
                config.campoClienteEmisssoNFServicosHabilitado = true;
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 752))
                config.campoClienteFaturamentoServicosHabilitado = true;

            // Opening an OS is enabled by default, and permission 905 works in reverse to disable
            // it.
            config.botaoAberturaOSHabilitado = true;
            // The Usuario > 0 check means a zero or negative user keeps the button enabled without
            // querying permission 905.
            if (request.Usuario > 0 && funcoesGerais.PermissaoFuncao(request.Usuario, 905))
            {
                config.botaoAberturaOSHabilitado = false;
            }
            // The client and ficha buttons use menu permissions, which are checked per company,
            // dealer and user, unlike the function permissions above.
            if (funcoesGerais.PermissaoMenu(55910, request.Empresa, request.Revenda, request.Usuario))
            {
                config.botaoClienteHabilitado = true;
            }
            if (funcoesGerais.PermissaoMenu(70430, request.Empresa, request.Revenda, request.Usuario))
            {
                config.botaoFichaHabilitado = true;
            }
            // Both flags are true only when the workshop parameter is exactly "S"; any other
            // value, including an empty one, gives false.
            config.botaoCheckInVisivel = ofiParametroModulo.ObterParametroOficina(request.Empresa, request.Revenda, "UTILIZA_CHECKIN") == "S";
            config.MenuRevisoesHabilitado = ofiParametroModulo.ObterParametroOficina(request.Empresa, request.Revenda, "CONTROLE_REVISOES") == "S";

            // Configurações específicas para a fabrica:
            if (gerRevendaModulo.Homologacao(request.Empresa, request.Revenda) == true && gerRevendaModulo.UsaPAFECF(request.Empresa, request.Revenda))
            {
                // Under homologation with PAF-ECF, the standard labor-code and part-code columns
                // are hidden and the PAF variants are shown instead.
                config.gridServicosColunaMaodeobraVisivel = false;
                config.gridPecasColunaCodigoVisivel = false;
                config.gridServicosColunaMaodeobraPAFVisivel = true;
                config.gridPecasColunaCodigoPAFVisivel = true;
            }

            // For brand types Q and T, the KM field becomes hours and the chassi field becomes a
            // serial number.
            if (tipoDaMarca == "Q" || tipoDaMarca == "T")
            {
                config.campoKMTextoLabel = "Horas";
                config.campoChassiTextoLabel = "Nro. Série";
            }

            // The price-policy menu appears only when the parts parameters enable price policies
            // for this user.
            config.menuSolicitacoesPoliticaPrecoVisivel = pecParametroModulo.UsarPoliticaPreco(request.Empresa, request.Revenda, request.Usuario);
            // When the menu is shown, the five policy entries stay disabled unless the user also
            // has permission 249, but their texts are filled in either way.
            if (config.menuSolicitacoesPoliticaPrecoVisivel == true)
            {
                if (funcoesGerais.PermissaoFuncao(request.Usuario,249))
                {
                    config.menuSolicitacoesPolitica0Habilitado = true;
                    config.menuSolicitacoesPolitica1Habilitado = true;
                    config.menuSolicitacoesPolitica2Habilitado = true;
                    config.menuSolicitacoesPolitica3Habilitado = true;
                    config.menuSolicitacoesPolitica4Habilitado = true;
                }
                // Policies 1 to 4 get their descriptions from the parts parameters, while policy 0
                // has a fixed text.
                var descricoesPolitica = pecParametroModulo.ObterDescricaoPoliticaPreco(request.Empresa, request.Revenda);

                config.menuSolicitacoesPolitica0TextoMenu = "Política de Preço 0 (249)";
                // Each text is a prefix plus the stored description; a description of "Atacado"
                // gives "Política 1(249)-Atacado".
                config.menuSolicitacoesPolitica1TextoMenu = "Política 1(249)-" + descricoesPolitica.DesPolitica1;
                config.menuSolicitacoesPolitica2TextoMenu = "Política 2(249)-" + descricoesPolitica.DesPolitica2;
                config.menuSolicitacoesPolitica3TextoMenu = "Política 3(249)-" + descricoesPolitica.DesPolitica3;
                config.menuSolicitacoesPolitica4TextoMenu = "Política 4(249)-" + descricoesPolitica.DesPolitica4;
            }

            // The extra-question button, the main button, complaint search and the two extra
            // service columns appear together only when the brand matches and the workshop is
            // cleared for that integration.
            if (CNPMarcas.VerificaMarca(marca, "GM")
                && moduloFuncoesGeraisOficina.LiberadoGWM(request.Empresa, request.Revenda))
            {
                config.botaoPerguntaAdicionalGWMVisivel = true;
                config.botaoGWMVisivel = true;
                config.campoPesquisaPorReclamacaoVisivel = true;
                config.gridServicosColunaEngVisivel = true;
                config.gridServicosColunaAdcVisivel = true;
            }

            // This brand hides three default buttons and disables pre-OS. In their place it shows
            // history, EPC import, rework, LQS and express or tailored revision fields, and the
            // rework tab.
            if (CNPMarcas.VerificaMarca(marca, "TOYO"))
            {
                config.botaoFuncoesVisivel = false;
                config.botaoRevisoesVisivel = false;
                config.botalConsultaFichaVisivel = false;
                config.botaoHistoricoHSVVisivel = true;
                config.botaoImportarEPCVisivel = true;
                config.botaoPreOSHabilitado = false;
                config.campoRetrabalhoVisivel = true;
                config.campoLQSVisivel = true;
                config.campoRevisaoExpressaVisivel = true;
                config.campoRevisaoNaMedidaVisivel = true;
                config.menuSolicitacoesRevisaoExpressaVisivel = true;
                // The description-size field, visible by default, is hidden for this brand only.
                config.campoTamanhoDescricaoProblemaVisivel = false;
                config.campoClienteAguardaVeiculoSerAtendidoVisivel = true;
                config.abaRetrabalhoVisivel = true;
            }

            // This brand always gets the special-order button and the customer-complaint column.
            // Its checklist parameter additionally replaces the pre-OS button with the checklist
            // button, though pre-OS stays enabled.
            if (CNPMarcas.VerificaMarca(marca, "RENA"))
            {
                config.botaoPedidoEspecialVisivel = true;
                config.gridSolicitacoesColunaReclameClienteVisivel = true;
                if (renParametroModulo.UtilizarCheckList(request.Empresa, request.Revenda) == true)
                {
                    config.botaoPreOSVisivel = false;
                    config.botaoCheckListVisivel = true;
                }
            }

            // This block adds the service-tracking button, the diagnosis questionnaire menu and
            // the waiting-customer field.
            if (CNPMarcas.VerificaMarca(marca, "ZENTEMEX"))
            {
                config.botaoAcompanhamentoServicoZENTEMEXVisivel = true;
                config.menuQuestionarioDiagnosticoZENTEMEXVisivel = true;
                config.campoClienteAguardaVeiculoSerAtendidoVisivel = true;
            }

            // This brand gets contract, driver and other-information tabs plus two integration
            // buttons, and the budget button is hidden.
            if (CNPMarcas.VerificaMarca(marca, "SCA"))
            {
                config.botaoWHIVisivel = true;
                config.botaoCLAWVisivel = true;
                config.botaoOrcamentoVisivel = false;
                config.abaDadosContratoVisivel = true;
                config.abaDadosMotoristaVisivel = true;
                config.abaOutrasInformacoesVisivel = true;
            }

            // This block renames the questionnaire button and hides the PP column before checking
            // Xentry use.
            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA") == true)
            {
                config.botaoQuestionarioTextoLabel = "Question.(173)";
                config.gridSolicitacoesColunaPPVisivel = false;
                // The XENTRY tab and column appear only when the workshop uses Xentry and the
                // vehicle model itself belongs to RENNOTIA or SMT.
                if (rennotiaParametroModulo.UtilizaXentry(request.Empresa, request.Revenda) == true)
                {
                    // The brand here is looked up from request.Modelo, not from the dealer, so a
                    // dealer of this brand servicing another brand's model does not get the Xentry
                    // tab.
                    var modeloMarca = veiModeloModulo.ObtemMarcaDoModelo(request.Empresa, request.Modelo);
                    if (modeloMarca == "RENNOTIA" || modeloMarca == "SMT")
                    {
                        config.abaIntegracaoXENTRYVisivel = true;
                        config.gridSolicitacoesColunaTipoSolicitacaoRENNOTIAVisivel = true;
                    }
                }
                // For RENNOTIA with brand type C, the label becomes KM/HR; this overrides the Q/T label
                // set above.
                if (tipoDaMarca == "C")
                {
                    // This runs after the Q/T label rule; since the brand-type check is for C, it
                    // sets the label only for that type.
                    config.campoKMTextoLabel = "KM/HR";
                }   
            }

            if (CNPMarcas.VerificaMarca(marca, "'NISS'"))
            {
                config.campoClienteAguardaVeiculoSerAtendidoVisivel = true;
            }
            // Several brand blocks in a row set only the waiting-customer flag, so a dealer
            // matching any one of them gets the field.
            if (CNPMarcas.VerificaMarca(marca, "RALRETOR"))
            {
                config.campoClienteAguardaVeiculoSerAtendidoVisivel = true;
            }
            if (CNPMarcas.VerificaMarca(marca, "JEEP"))
            {
                config.campoClienteAguardaVeiculoSerAtendidoVisivel = true;
            }
            if (CNPMarcas.VerificaMarca(marca, "CHRY"))
            {
                config.campoClienteAguardaVeiculoSerAtendidoVisivel = true;
            }
            // With MyLorneren enabled, the single driver field is replaced by the owner-relation and
            // driver-selection fields.
            if (CNPMarcas.VerificaMarca(marca, "HOND") && honParametroModulo.EnableUtiliza_MyLorneren(request.Empresa, request.Revenda) == "S")
            {
                // The driver field is hidden only here; the owner-relation and driver-selection
                // fields take its place.
                config.campoRelacaoProprietarioVisivel = true;
                config.campoSelCondutorVisivel = true;
                config.campoCondutorVisivel = false;
            }
            // This brand shows the standard SG fields and the CCC code column in the requests
            // grid.
            if (CNPMarcas.VerificaMarca(marca, "FORD"))
            {
                config.campoSGPadraoVisivel = true;
                config.campoSGExemploVisivel = true;
                config.gridSolicitacoesColunaCodCCCVisivel = true;
            }
            // The pipe-separated brand list is given to VerificaMarca as a single argument; when
            // it matches, the extra tab is shown.
            if (CNPMarcas.VerificaMarca(marca, "SUZU|SZK|MIT|MITS|DRARORO"))
            {
                config.abaDRAROROVisivel = true;
            }
            if (CNPMarcas.VerificaMarca(marca, "VW"))
            {
                // The ElsaPro button appears only when a URL is configured; an empty string leaves
                // it hidden.
                if (vwbParametroModulo.UrlElsapro(request.Empresa, request.Revenda) != "")
                {
                    config.botaoElsaProVisivel = true;
                }
                // The PPS button depends on a separate PPS parameter module, independent of the
                // ElsaPro URL.
                if (gerParametroPPSModulo.UtilizaPPS(request.Empresa, request.Revenda) == true)
                {
                    config.botaoPPSVisivel = true;
                }
                // This brand shows the detailed-request tab, but it is enabled only by permission
                // 491 earlier on.
                config.abaSolicitacaoDetalhadaVisivel = true;
                config.menuSolicitacoesMidiaVisivel = true;
            }

            // The returned object carries the combined result of defaults, permissions, parameters
            // and brand overrides in that order.
            return config;
        }

        /// <summary>
        /// Deletes the parts of one request by building an exclusion model and passing it to
        /// ExcluirPecaPorSolicitacao. The model uses launch number 0 and confirmation "S", so no
        /// further confirmation is asked.
        /// </summary>
        public void DeletarPecas(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pUsuario, IDbTransaction? transaction = null)
        {
            var requestModel = new OfiPecaSolicitadaExcModel()
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao,
                NroLancamento = 0,
                Usuario = pUsuario,
                ConfirmaExclusao = "S"
            };
            // The explicit cast needs the transaction to be a DbTransaction or null, or the cast
            // will throw. A new stock-item module is created on the same DbContext so stock
            // changes use the same context.
            ExcluirPecaPorSolicitacao(requestModel, (DbTransaction?)transaction, new MelveLin.Pecas.Modulos.PecItemEstoqueModulo(this.DbContext));
        }

        /// <summary>
        /// This mirrors DeletarPecas for services, using the service exclusion model with launch
        /// number 0 and confirmation "S".
        /// </summary>
        public void DeletarServicos(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pUsuario, IDbTransaction? transaction = null)
        {
            var requestModel = new OfiServicoSolicitadoExcModel()
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao,
                NroLancamento = 0,
                Usuario = pUsuario,
                ConfirmaExclusao = "S"
            };
            // The same cast rule applies here: only a DbTransaction or null can be passed through.
            ExcluirServicoPorSolicitacao(requestModel, (DbTransaction?)transaction);
        }

        /// <summary>
        /// Deletes one request and its dependents, returning an empty string or a warning text for
        /// the caller to show. Business rules that block deletion raise a BeltaroException with
        /// code 412.
        /// </summary>
        public string DeletarSolicitacao(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pUsuario, string? pChassi = null, IDbTransaction? transaction = null)
        {
            // This stays empty unless the revision-unlink case below sets a warning.
            string msgRetorno = string.Empty;

            // The first guard uses ExisteRegistro with 1 and '>' to detect parts already
            // requisitioned for this request. If any are found, nothing is deleted.
            if (ofiPecaSolicitadaModulo.ExisteRegistro(pEmpresa, pRevenda, pContato, pNroSolicitacao, 1, '>', transaction))
            {
                throw new BeltaroException("A solicitação possui peças requisitadas.", null, 412);
            }

            // The contract link is removed before the scheduling check below, so if that check
            // throws, the removal only undoes when the caller rolls back the transaction.
            moduloFuncoesGeraisOficina.DeletarVinculoContrato(pEmpresa, pRevenda, pContato, pNroSolicitacao, transaction);

            // A second guard blocks deletion while scheduling records exist for the request.
            // Unlike the other calls, this check receives no transaction.
            if (ofiProgramacaoOficinaModulo.ExisteRegistro(pEmpresa, pRevenda, pContato, pNroSolicitacao))
            {
                throw new BeltaroException("A solicitação possui serviços e peças, antes de excluir a solicitação exclua os itens!", null, 412);
            }

            // Parts are deleted before services, and both come before the request row itself.
            DeletarPecas(pEmpresa, pRevenda, pContato, pNroSolicitacao, pUsuario, transaction);
            DeletarServicos(pEmpresa, pRevenda, pContato, pNroSolicitacao, pUsuario, transaction);

            // The revision type comes from the request first. Only when that is null does it fall
            // back to the contact's revision type.
            int? tipoRevisaoServico = ofiSolicitacaoModulo.ObterTipoRevisaoServico(pEmpresa, pRevenda, pContato, pNroSolicitacao, transaction);
            if (tipoRevisaoServico == null)
            {
                tipoRevisaoServico = cacContatoModulo.ObterTipoRevisaoServico(pEmpresa, pRevenda, pContato, transaction);
                // The warning is set when the contact has a revision type but no request of the
                // contact has one. Unlinking still runs below because tipoRevisaoServico is then
                // non-null.
                if (tipoRevisaoServico != null && ofiSolicitacaoModulo.ExisteRegistroTipoRevisaoServico(pEmpresa, pRevenda, pContato, transaction) == false)
                {
                    msgRetorno = "Esse Atendimento/O.S. possui um revisão lançada,\r\nnão é possível desvincular o contato no ciclo de\r\nvida automaticamente. Se for necessário acesse a\r\ntela de Ciclo de Vida e realize o procedimento\r\npela opção de desvincular contato.";
                }
            }
            // Any revision type found, from either source, unlinks the contact from the
            // periodic-maintenance record for that type.
            if (tipoRevisaoServico != null)
            {
                ofiFichaPeriodicosModulo.DesvinculaContato(pEmpresa, pRevenda, pContato, (int)tipoRevisaoServico, transaction);
            }

            var requestModelOfiSolicitacao = new OfiSolicitacaoModel
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao
            };

            // The request is read before it is deleted because its budget number and description
            // are still needed after the deletion.
            var ofiSolicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(pEmpresa, pRevenda, pContato, pNroSolicitacao, transaction);
            ofiSolicitacaoModulo.ExcluiOfiSolicitacao(requestModelOfiSolicitacao, transaction);
            // A request tied to a budget cancels that budget under the same user and transaction.
            if (ofiSolicitacao.NroOrcamento != null)
            {
                ofiOrcamentoModulo.CancelaOrcamento(pEmpresa, pRevenda, pContato, (int)ofiSolicitacao.NroOrcamento, pUsuario, transaction);
            }

            // The recall step runs only when the dealer's brand matches the list and the saved
            // description is recognised as a recall request.
            if (CNPMarcas.VerificaMarca(gerRevendaModulo.ObterMarca(pEmpresa, pRevenda, null), "SUZU|SZK|MIT|MITS|DRARORO")
                && FabricaDRARORORecallApplicationModulo.SolicitacaoRecallDRARORO(ofiSolicitacao.DesSolicitacao))
            {
                // The recall code and its DPC code are split out of the request description and
                // used as the key for the recall record.
                FabricaDRARORORecallApplicationModulo.DesmontaDescricaoSolicitacaoRecall(ofiSolicitacao.DesSolicitacao, out string codigoRecall, out string codigoRecallDpc);

                // The recall record is updated with the current time and 'X' in Realizado.
                draroroRecallRealizadoModulo.Atualiza(new DTO.Models.Fabrica.DRARORO.DRARORORecallRealizadoModel
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    CodRecall = codigoRecall,
                    CodRecallDpc = codigoRecallDpc,
                    Chassi = (string.IsNullOrEmpty(pChassi) ? ofiAtendimentoModulo.ObterChassi(pEmpresa, pRevenda, pContato, transaction) : pChassi),
                    DataRecall = DateTime.Now,
                    Realizado = 'X',
                    Contato = pContato
                }, transaction);
            }

            // After this deletion, if the contact has no requests left, the attendance's standard
            // SG text and example are set to null.
            if (ofiSolicitacaoModulo.ExisteRegistro(pEmpresa, pRevenda, pContato, transaction) == false)
            {
                //CH12916933 - limpa observacao sg na ofi_atendimento
                ofiAtendimentoModulo.AlteraSgPadrao(new AlteraSGPadraoModel()
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    Contato = pContato,
                    SgPadrao = null,
                    Exemplo = null
                }, transaction);
            }


            // An empty string means no warning; otherwise it holds the revision message set above.
            return msgRetorno;
        }
    }
}
