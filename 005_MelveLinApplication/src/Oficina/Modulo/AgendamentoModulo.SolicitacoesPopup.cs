/*
 * Works out which menus, policy options and buttons the item requisition, agenda and attendance
 * tabs of a service request popup show or enable. Each tab method reads the dealer's brand, loads
 * the stored request, and then combines brand checks, the dealer's TIPO_MARCA, the workshop recall
 * parameter and fields of the request into flags on a new result object. VerificaPoliticaRennotia
 * builds the RENNOTIA price policy panel from parts parameters, the XENTRY state, the stored
 * policy and the user's permission. UtilizaEmpenho checks the material request situations of a
 * budget for the attendance tab. Each method creates its own module instances, so no state is kept
 * between calls.
 */
using System.Collections.Generic;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Builds the flags for the item requisition tab. The result starts with empty RENNOTIA and
        /// price policy objects, so both are non-null even when the RENNOTIA branch below is not
        /// taken.
        /// </summary>
        private MelveLin.DTO.Models.Oficina.SolicitacoesPopupRequisicaoItens ControleAbaRequisicaoItens(MelveLin.DTO.Models.Oficina.SolicitacoesPopupRequest request)
        {
            MelveLin.Oficina.Modulo.OfiSolicitacaoModulo modSolicitacao = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            MelveLin.Oficina.Modulo.OfiParametroModulo modParametro = new MelveLin.Oficina.Modulo.OfiParametroModulo();
            MelveLin.DTO.Models.Oficina.SolicitacoesPopupRequisicaoItens dtoResult = new MelveLin.DTO.Models.Oficina.SolicitacoesPopupRequisicaoItens();

            dtoResult.ControlePoliticasRennotia = new MelveLin.DTO.Models.Oficina.ControlePoliticasRennotia();
            dtoResult.ControlaPoliticasPreco = new MelveLin.DTO.Models.Oficina.ControlaPoliticasPreco();
            string marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            // TIPO_MARCA is read as a plain string and compared with "C" below, so a null or any
            // other value selects the generic price policy branch.
            string tipoMarca = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "TIPO_MARCA");
            // Contato and NroSolicitacao are cast directly, so a request missing either one throws
            // here. The RENNOTIA call below uses GetValueOrDefault instead.
            MelveLin.DTO.Models.Oficina.OfiSolicitacaoResultModel dtoOfiSolicitacao = modSolicitacao.ObterOfiSolicitacao(request.Empresa, request.Revenda, (long)request.Contato, (int)request.NroSolicitacao, null);

            // The brand's own policy panel is used only for the RENNOTIA brand on a dealer whose
            // TIPO_MARCA is "C". All other dealers get the generic price policy options 0 to 4
            // instead of the change-policy menus.
            if ((MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENNOTIA")) && (tipoMarca == "C"))
            {
                // The nullable Contato and NroSolicitacao become 0 here when absent, but the
                // earlier casts would already have thrown for a missing value.
                dtoResult.ControlePoliticasRennotia = this.VerificaPoliticaRennotia(request.Empresa, request.Revenda, request.Contato.GetValueOrDefault(), request.NroSolicitacao.GetValueOrDefault(), request.Usuario);

                //Controla politicas
                dtoResult.ControlaPoliticasPreco.SeparadorPoliticaPrecoVisivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco0Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco1Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco2Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco3Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco4Visivel = false;
                dtoResult.AlterarPoliticaPrecoServicosVisivel = true;
                dtoResult.AlterarPoliticaPrecoPecasVisivel = true;
                dtoResult.AlterarTipoServicoVisivel = true;
            }
            else
            {
                dtoResult.ControlaPoliticasPreco.SeparadorPoliticaPrecoVisivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco0Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco1Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco2Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco3Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco4Visivel = true;
                dtoResult.AlterarPoliticaPrecoServicosVisivel = false;
                dtoResult.AlterarPoliticaPrecoPecasVisivel = false;
                dtoResult.AlterarTipoServicoVisivel = false;
            }

            // The price policy check receives the nullable Contato and NroSolicitacao unchanged,
            // together with the user, so it can apply its own rules to missing values.
            MelveLin.DTO.Models.Oficina.ControlaPoliticasPreco ControlaPoliticasPreco = this.VerificaPoliticaPrecoRequisicao(
                 request.Empresa,
                 request.Revenda,
                 request.Usuario,
                 request.Contato,
                 request.NroSolicitacao);

            // This replaces the whole ControlaPoliticasPreco object. The flags the caller receives
            // are the ones returned by VerificaPoliticaPrecoRequisicao, not the ones set in the
            // brand branch above.
            dtoResult.ControlaPoliticasPreco = ControlaPoliticasPreco;
            // The recall rules apply only when the dealer's recall parameter returns exactly "S".
            // Any other value, including null, takes the else branch: the debt-free menu is hidden
            // and both kit menus are shown.
            if (modParametro.RetornaGarRecall(request.Empresa, request.Revenda, null) == "S")
            {
                // The debt-free request menu appears only for a VW warranty ('G') request whose
                // LANRERIA recall flag is set to something other than 'S'. A null flag hides the menu.
                dtoResult.MenuCriarSolicitacaoLivredeDebitoVisivel = ((MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
                                                                        && (dtoOfiSolicitacao != null)
                                                                        && (dtoOfiSolicitacao.TipoServicoOs == 'G')
                                                                        && (dtoOfiSolicitacao.GarRecallLanreria != null)
                                                                        && (dtoOfiSolicitacao.GarRecallLanreria != 'S'));

                // For a brand other than VW with recall on, the kit visibility flags are not
                // assigned and keep whatever a new SolicitacoesPopupRequisicaoItens holds.
                if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
                {
                    // The kits are hidden only for a warranty request already marked 'S' for the
                    // LANRERIA recall. Any missing request, service type or flag leaves them visible.
                    // Include and exclude always share the same visibility.
                    dtoResult.IncluiKit1Visivel = ((dtoOfiSolicitacao == null)
                                                        || (dtoOfiSolicitacao.TipoServicoOs == null)
                                                        || (dtoOfiSolicitacao.TipoServicoOs != 'G')
                                                        || (dtoOfiSolicitacao.GarRecallLanreria == null)
                                                        || (dtoOfiSolicitacao.GarRecallLanreria != 'S'));
                    dtoResult.ExcluiKit1Visivel = dtoResult.IncluiKit1Visivel;
                }
            }
            else
            {
                dtoResult.MenuCriarSolicitacaoLivredeDebitoVisivel = false;
                dtoResult.IncluiKit1Visivel = true;
                dtoResult.ExcluiKit1Visivel = true;
            }

            // Editing is allowed only when the request was found and is not a standard-service
            // request. For example, SolicitacaoServPadrao 'N' sets this and the seven flags below
            // to true, while 'S' or a missing request sets all eight to false.
            dtoResult.AlterarTipoServicoHabilitado = ((dtoOfiSolicitacao != null) && (dtoOfiSolicitacao.SolicitacaoServPadrao != 'S'));
            // Section visibility follows the same rule as the edit flag, so a standard-service
            // request hides the section menu instead of only disabling it.
            dtoResult.AlterarSecaoVisivel = dtoResult.AlterarTipoServicoHabilitado;
            dtoResult.AlterarPoliticaPrecoServicosHabilitado = dtoResult.AlterarTipoServicoHabilitado;
            dtoResult.AlterarSecaoHabilitado = dtoResult.AlterarTipoServicoHabilitado;
            dtoResult.AlterarDesSolicitacaoHabilitado = dtoResult.AlterarTipoServicoHabilitado;
            dtoResult.VoltarItensHabilitado = dtoResult.AlterarTipoServicoHabilitado;
            // The kit include and exclude menus take their enabled state from the edit rule,
            // separately from their visibility, which comes from the recall rules above. A kit
            // menu can therefore be visible but disabled.
            dtoResult.IncluiKit1Habilitado = dtoResult.AlterarTipoServicoHabilitado;
            dtoResult.ExcluiKit1Habilitado = dtoResult.AlterarTipoServicoHabilitado;

            return dtoResult;
        }

        /// <summary>
        /// Agenda tab: only the symptoms menu, which is shown for RENNOTIA, and the same recall-based
        /// debt-free menu and kit rules as the items tab.
        /// </summary>
        private MelveLin.DTO.Models.Oficina.SolicitacoesPopupAgenda ControleAbaAgenda(MelveLin.DTO.Models.Oficina.SolicitacoesPopupRequest request)
        {
            MelveLin.Oficina.Modulo.OfiSolicitacaoModulo modSolicitacao = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            MelveLin.Oficina.Modulo.OfiParametroModulo modParametro = new MelveLin.Oficina.Modulo.OfiParametroModulo();
            MelveLin.DTO.Models.Oficina.SolicitacoesPopupAgenda dtoResult = new MelveLin.DTO.Models.Oficina.SolicitacoesPopupAgenda();
            string marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            // As in the requisition tab, the casts throw when Contato or NroSolicitacao is missing
            // from the request.
            MelveLin.DTO.Models.Oficina.OfiSolicitacaoResultModel dtoOfiSolicitacao = modSolicitacao.ObterOfiSolicitacao(request.Empresa, request.Revenda, (long)request.Contato, (int)request.NroSolicitacao, null);

            // The symptoms menu depends only on the brand check; TIPO_MARCA plays no part here,
            // unlike the policy panels of the other two tabs.
            dtoResult.MenuDeSintomas1Visivel = MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENNOTIA");
            if (modParametro.RetornaGarRecall(request.Empresa, request.Revenda, null) == "S")
            {
                // Same debt-free menu rule as the requisition tab: VW, a warranty service type
                // 'G', and a LANRERIA flag that is present and not 'S'.
                dtoResult.MenuCriarSolicitacaoLivredeDebitoVisivel = ((MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
                                                                        && (dtoOfiSolicitacao != null)
                                                                        && (dtoOfiSolicitacao.TipoServicoOs == 'G')
                                                                        && (dtoOfiSolicitacao.GarRecallLanreria != null)
                                                                        && (dtoOfiSolicitacao.GarRecallLanreria != 'S'));

                if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
                {
                    // Same kit visibility rule as the requisition tab; for a brand other than VW
                    // with recall on, these flags are left unset.
                    dtoResult.IncluiKit1Visivel = ((dtoOfiSolicitacao == null)
                                                        || (dtoOfiSolicitacao.TipoServicoOs == null)
                                                        || (dtoOfiSolicitacao.TipoServicoOs != 'G')
                                                        || (dtoOfiSolicitacao.GarRecallLanreria == null)
                                                        || (dtoOfiSolicitacao.GarRecallLanreria != 'S'));
                    dtoResult.ExcluiKit1Visivel = dtoResult.IncluiKit1Visivel;
                }
            }
            else
            {
                dtoResult.MenuCriarSolicitacaoLivredeDebitoVisivel = false;
                dtoResult.IncluiKit1Visivel = true;
                dtoResult.ExcluiKit1Visivel = true;
            }

            return dtoResult;
        }

        /// <summary>
        /// Builds the flags for the attendance tab. It uses the same brand, policy and recall rules
        /// as the requisition tab, adds the express review caption and the symptoms menu, and can
        /// disable the save and register buttons when the request's budget is tied to material
        /// requests.
        /// </summary>
        private MelveLin.DTO.Models.Oficina.SolicitacoesPopupAtendimento ControleAbaAtendimento(MelveLin.DTO.Models.Oficina.SolicitacoesPopupRequest request)
        {
            MelveLin.Oficina.Modulo.OfiSolicitacaoModulo modSolicitacao = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            MelveLin.Oficina.Modulo.OfiParametroModulo modParametro = new MelveLin.Oficina.Modulo.OfiParametroModulo();
            MelveLin.GestaoMateriaisConsumo.Modulos.GmaParametroModulo modGmaParametro = new MelveLin.GestaoMateriaisConsumo.Modulos.GmaParametroModulo();
            MelveLin.DTO.Models.Oficina.SolicitacoesPopupAtendimento dtoResult = new MelveLin.DTO.Models.Oficina.SolicitacoesPopupAtendimento();

            dtoResult.ControlePoliticasRennotia = new MelveLin.DTO.Models.Oficina.ControlePoliticasRennotia();
            dtoResult.ControlaPoliticasPreco = new MelveLin.DTO.Models.Oficina.ControlaPoliticasPreco();
            string marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            string tipoMarca = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "TIPO_MARCA");
            // The GMA parameter record is read with a null argument and is not scoped by company
            // or dealer. Its UtilizaEmpenho flag controls the button check further down.
            MelveLin.DTO.Models.GestaoMateriaisConsumo.GmaParametroModel dtoGmaParametroModel = modGmaParametro.ObterRegistroGmaParametro(null);
            MelveLin.DTO.Models.Oficina.OfiSolicitacaoResultModel dtoOfiSolicitacao = modSolicitacao.ObterOfiSolicitacao(request.Empresa, request.Revenda, (long)request.Contato, (int)request.NroSolicitacao, null);

            // The caption is computed before any brand branching, so every brand gets a caption,
            // whether or not a request was found.
            dtoResult.RevisaoExpressaCaption = this.RetornaTituloRevisaoExpressaAtendimento(dtoOfiSolicitacao, marca);

            // Same brand and TIPO_MARCA rule as the requisition tab, but this tab has no service
            // type menu, so AlterarTipoServicoVisivel is not touched in either branch.
            if ((MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENNOTIA")) && (tipoMarca == "C"))
            {
                dtoResult.ControlePoliticasRennotia = this.VerificaPoliticaRennotia(request.Empresa, request.Revenda, request.Contato.GetValueOrDefault(), request.NroSolicitacao.GetValueOrDefault(), request.Usuario);

                //Controla politicas
                dtoResult.ControlaPoliticasPreco.SeparadorPoliticaPrecoVisivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco0Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco1Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco2Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco3Visivel = false;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco4Visivel = false;
                dtoResult.AlterarPoliticaPrecoServicosVisivel = true;
                dtoResult.AlterarPoliticaPrecoPecasVisivel = true;
            }
            else
            {
                dtoResult.ControlaPoliticasPreco.SeparadorPoliticaPrecoVisivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco0Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco1Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco2Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco3Visivel = true;
                dtoResult.ControlaPoliticasPreco.PoliticadePreco4Visivel = true;
                dtoResult.AlterarPoliticaPrecoServicosVisivel = false;
                dtoResult.AlterarPoliticaPrecoPecasVisivel = false;
            }

            // As in the requisition tab, the object returned here replaces ControlaPoliticasPreco
            // entirely. For this tab it comes from the attendance-specific check.
            MelveLin.DTO.Models.Oficina.ControlaPoliticasPreco ControlaPoliticasPreco = this.VerificaPoliticaPrecoAtendimento(
                 request.Empresa,
                 request.Revenda,
                 request.Usuario,
                 request.Contato,
                 request.NroSolicitacao);

            dtoResult.ControlaPoliticasPreco = ControlaPoliticasPreco;

            // Unlike the requisition tab, the section menu is always visible here, whatever the
            // request's standard-service flag.
            dtoResult.AlterarSecaoVisivel = true;
            dtoResult.MenuDeSintomas1Visivel = MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENNOTIA");

            if (modParametro.RetornaGarRecall(request.Empresa, request.Revenda, null) == "S")
            {
                dtoResult.MenuCriarSolicitacaoLivredeDebitoVisivel = ((MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
                                                                        && (dtoOfiSolicitacao != null)
                                                                        && (dtoOfiSolicitacao.TipoServicoOs == 'G')
                                                                        && (dtoOfiSolicitacao.GarRecallLanreria != null)
                                                                        && (dtoOfiSolicitacao.GarRecallLanreria != 'S'));

                if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
                {
                    dtoResult.IncluiKit1Visivel = ((dtoOfiSolicitacao == null)
                                                        || (dtoOfiSolicitacao.TipoServicoOs == null)
                                                        || (dtoOfiSolicitacao.TipoServicoOs != 'G')
                                                        || (dtoOfiSolicitacao.GarRecallLanreria == null)
                                                        || (dtoOfiSolicitacao.GarRecallLanreria != 'S'));
                    dtoResult.ExcluiKit1Visivel = dtoResult.IncluiKit1Visivel;
                }
            }
            else
            {
                dtoResult.MenuCriarSolicitacaoLivredeDebitoVisivel = false;
                dtoResult.IncluiKit1Visivel = true;
                dtoResult.ExcluiKit1Visivel = true;
            }

            // The material request check runs only when the GMA parameters use it ('S') and the
            // request has service type 'I'. In every other case both buttons stay enabled.
            if ((dtoGmaParametroModel != null) &&
                    (dtoGmaParametroModel.UtilizaEmpenho == 'S') &&
                    (dtoOfiSolicitacao != null) &&
                    (dtoOfiSolicitacao.TipoServicoOs != null) &&
                    (dtoOfiSolicitacao.TipoServicoOs == 'I'))
            {
                // A missing NroOrcamento is passed as 0, for which UtilizaEmpenho returns false,
                // so both buttons remain enabled. A true result disables both buttons together.
                if (this.UtilizaEmpenho(request.Empresa, request.Revenda, (int)dtoOfiSolicitacao.NroOrcamento.GetValueOrDefault(0), "E"))
                {
                    dtoResult.BotaoGravaSolicitacaoHabilitado = false;
                    dtoResult.BotaoRegistraHabilitado = false;
                }
                else
                {
                    dtoResult.BotaoGravaSolicitacaoHabilitado = true;
                    dtoResult.BotaoRegistraHabilitado = true;
                }
            }
            else
            {
                dtoResult.BotaoGravaSolicitacaoHabilitado = true;
                dtoResult.BotaoRegistraHabilitado = true;
            }

            return dtoResult;
        }

        /// <summary>
        /// Returns the express review caption shown on the attendance tab. For the TOYO brand with
        /// a loaded request it states whether the request is an express review; otherwise it
        /// returns a neutral caption.
        /// </summary>
        private string RetornaTituloRevisaoExpressaAtendimento(MelveLin.DTO.Models.Oficina.OfiSolicitacaoResultModel ofiSolicitacao, string marca)
        {
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "TOYO") && (ofiSolicitacao != null))
            {
                // Anything other than 'S', including a null flag, counts as not an express review.
                if (ofiSolicitacao.RevisaoExpressa != 'S')
                    return "Não é Revisão Expressa";
                else
                    return "É Revisão Expressa";
            }
            // Reached for brands other than TOYO, and for TOYO when the request was not found.
            return "Revisão Expressa";
        }

        /// <summary>
        /// Returns true when the budget's material requests block further saving. Only tipo "E" is
        /// evaluated; any other tipo returns true without querying.
        /// </summary>
        public bool UtilizaEmpenho(int empresa, int revenda, int nroOrcamento, string tipo)
        {
            MelveLin.GestaoMateriaisConsumo.Modulos.GmaSolicitacaoModulo modGma = new MelveLin.GestaoMateriaisConsumo.Modulos.GmaSolicitacaoModulo();
            bool retorno = true;

            if (tipo == "E")
            {
                // A budget number of 0 forces false, but the situation query below still runs. No
                // later step sets retorno back to true, so 0 always yields false.
                if (nroOrcamento == 0)
                {
                    retorno = false;
                }

                // The result for tipo "E" is true only when the budget number is non-zero, the
                // list is not null and every situation equals "9". For example, {"9","9"} gives
                // true, {"9","1"} gives false, and an empty list for a non-zero budget gives true.
                List<string> orcSit = modGma.RetornaGmaSituacao(empresa, revenda, nroOrcamento);

                if (orcSit == null)
                {
                    retorno = false;
                }
                else
                {
                    foreach (string sit in orcSit)
                    {
                        // The loop keeps going after the first mismatch; one situation that is not
                        // "9" is enough to make the result false.
                        if (sit != "9")
                        {
                            retorno = false;
                        }
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Builds the RENNOTIA policy panel: enabled, checked, visible and description sub-objects.
        /// The panel can come back with only empty sub-objects (XENTRY case), all options disabled
        /// and unchecked (department or origin policies), or filled from the parts policy, the
        /// stored request policy and the user's permission.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.ControlePoliticasRennotia VerificaPoliticaRennotia(int empresa,
                                                                                int revenda,
                                                                                long contato,
                                                                                int nroSolicitacao,
                                                                                int usuario)
        {
            MelveLin.Pecas.Modulos.PecParametroModulo modPecParametro = new MelveLin.Pecas.Modulos.PecParametroModulo();
            MelveLin.Oficina.Modulo.OfiSolicitacaoModulo modSolicitacao = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            MelveLin.Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo modRennotiaParametro = new MelveLin.Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo();
            MelveLin.Fabrica.RENNOTIA.Modulo.RennotiaProcessoXentryModulo modRennotiaProcessoXEntry = new MelveLin.Fabrica.RENNOTIA.Modulo.RennotiaProcessoXentryModulo();
            MelveLin.Geral.FuncoesGerais modFuncoesGerais = new MelveLin.Geral.FuncoesGerais();
            // All four sub-objects are created up front, so every early return still hands the
            // caller non-null parts.
            MelveLin.DTO.Models.Oficina.ControlePoliticasRennotia dtoControlePolitica = new MelveLin.DTO.Models.Oficina.ControlePoliticasRennotia();

            dtoControlePolitica.PoliticasRennotiaHabilitadas = new MelveLin.DTO.Models.Oficina.PoliticasRennotiaHabilitada();
            dtoControlePolitica.PoliticasRennotiaCheck = new MelveLin.DTO.Models.Oficina.PoliticasRennotiaChecked();
            dtoControlePolitica.PoliticasRennotiaDescricoes = new MelveLin.DTO.Models.Oficina.PoliticasRennotiaDescricoes();
            dtoControlePolitica.PoliticasRennotiaVisiveis = new MelveLin.DTO.Models.Oficina.PoliticasRennotiaVisiveis();

            MelveLin.DTO.Models.Pecas.PecParametroModel dtoPecParametro = modPecParametro.ObterRegistroPecParametro(empresa, revenda, null);
            // The parts policy result is read with the user, and it decides below whether any
            // RENNOTIA option is shown or enabled.
            MelveLin.DTO.Models.Pecas.PecParametroPoliticaModel dtoPecParametroPolitica = new MelveLin.Pecas.Modulos.PecParametroModulo().VerificaPolitica(empresa, revenda, usuario);

            bool tpPerfilPermissao = false;

            //Verifica se o xentry esta habilitado
            bool xentryHabilitado = modRennotiaParametro.UtilizaXentry(empresa, revenda);

            // AtualizaGradeXentry is called with budget 0 and the contact on every call, even when
            // XENTRY is not used. Its result matters only together with xentryHabilitado.
            bool xEntryDesabilitado = modRennotiaProcessoXEntry.AtualizaGradeXentry(empresa, revenda, 0, contato, null, null, null).DesabilitouXEntry;
            // When XENTRY is in use and the grid update reports it disabled, the panel is returned
            // with only freshly created sub-objects, before any visibility flag is set.
            if (xentryHabilitado && xEntryDesabilitado)
                return dtoControlePolitica;

            // Dealers using ABC department or item-origin policies get every RENNOTIA option
            // disabled and unchecked, and nothing else is filled.
            if ((dtoPecParametro.UtilizaPoltDeptoAbc == 'S') ||
                (dtoPecParametro.UtilizaPoliticaOrigemPcIt == 'S'))
            {
                dtoControlePolitica.PoliticasRennotiaHabilitadas = this.HabilitaDesabilitaPoliticas(false);
                dtoControlePolitica.PoliticasRennotiaCheck = this.DesmarcaPoliticasRennotia();

                return dtoControlePolitica;
            }

            // All five options start hidden; only the non-empty PoliticaUnica path below makes
            // them visible.
            dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia0Visivel = false;
            dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia1Visivel = false;
            dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia2Visivel = false;
            dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia3Visivel = false;
            dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia4Visivel = false;

            // Without the parts price policy the options stay hidden, and the enabled and checked
            // parts keep their initial objects.
            if (dtoPecParametroPolitica.UsaPoliticaPreco == true)
            {
                // The user's permission for function 249 decides whether the policy options are
                // enabled in both branches below.
                tpPerfilPermissao = modFuncoesGerais.PermissaoFuncao(usuario, 249, null);

                // The stored parts price policy of this request; when present, it becomes the
                // checked option.
                int? ofiPoliticaPreco = modSolicitacao.ObterPoliticaPrecoPeca(empresa, revenda, contato, nroSolicitacao, null);

                if (ofiPoliticaPreco.HasValue)
                {
                    dtoControlePolitica.PoliticasRennotiaHabilitadas = this.HabilitaDesabilitaPoliticas(tpPerfilPermissao);
                    dtoControlePolitica.PoliticasRennotiaCheck = this.DesmarcaPoliticasRennotia();
                    // The stored policy number is passed as the option to check, for example 2
                    // checks option 2.
                    dtoControlePolitica.PoliticasRennotiaCheck = this.SetaPoliticasRennotia(ofiPoliticaPreco.GetValueOrDefault(0));
                }

                // When PoliticaUnica has text, the descriptions and all five options are shown. In
                // that case option 0 ends up checked even if a stored policy was applied above: a
                // stored 3 is replaced by the check of 0.
                if (!string.IsNullOrEmpty(dtoPecParametroPolitica.PoliticaUnica.ToString().Trim()))
                {
                    // Only the four numbered descriptions are copied; option 0 gets no description
                    // from this helper.
                    MelveLin.DTO.Models.Oficina.PoliticasRennotiaDescricoes dtoPolitica = this.RetornaDescricoesPolitica(dtoPecParametroPolitica);
                    dtoControlePolitica.PoliticasRennotiaDescricoes.DesPolitica1 = dtoPolitica.DesPolitica1;
                    dtoControlePolitica.PoliticasRennotiaDescricoes.DesPolitica2 = dtoPolitica.DesPolitica2;
                    dtoControlePolitica.PoliticasRennotiaDescricoes.DesPolitica3 = dtoPolitica.DesPolitica3;
                    dtoControlePolitica.PoliticasRennotiaDescricoes.DesPolitica4 = dtoPolitica.DesPolitica4;

                    dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia0Visivel = true;
                    dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia1Visivel = true;
                    dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia2Visivel = true;
                    dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia3Visivel = true;
                    dtoControlePolitica.PoliticasRennotiaVisiveis.PoliticaPrecoRennotia4Visivel = true;

                    // Clearing the checks before SetaPoliticasRennotia keeps the same order as the
                    // stored-policy branch. SetaPoliticasRennotia assigns the result, so its output is
                    // what the caller sees.
                    dtoControlePolitica.PoliticasRennotiaCheck = this.DesmarcaPoliticasRennotia();
                    dtoControlePolitica.PoliticasRennotiaHabilitadas = this.HabilitaDesabilitaPoliticas(tpPerfilPermissao);
                    dtoControlePolitica.PoliticasRennotiaCheck = this.SetaPoliticasRennotia(0);
                }
            }

            return dtoControlePolitica;
        }

        /// <summary>
        /// Turns the four parts policy descriptions into labels of the form "Política de N -
        /// description". For example, DesPolitica2 "X" becomes "Política de 2 - X".
        /// </summary>
        private MelveLin.DTO.Models.Oficina.PoliticasRennotiaDescricoes RetornaDescricoesPolitica(MelveLin.DTO.Models.Pecas.PecParametroPoliticaModel politicaAux)
        {
            MelveLin.DTO.Models.Oficina.PoliticasRennotiaDescricoes dtoPolitica = new MelveLin.DTO.Models.Oficina.PoliticasRennotiaDescricoes();

            // A null or empty description leaves the matching label as a new
            // PoliticasRennotiaDescricoes holds it, so no prefix is shown without a description.
            if (!string.IsNullOrEmpty(politicaAux.DesPolitica1))
                dtoPolitica.DesPolitica1 = "Política de 1 - " + politicaAux.DesPolitica1;

            if (!string.IsNullOrEmpty(politicaAux.DesPolitica2))
                dtoPolitica.DesPolitica2 = "Política de 2 - " + politicaAux.DesPolitica2;

            if (!string.IsNullOrEmpty(politicaAux.DesPolitica3))
                dtoPolitica.DesPolitica3 = "Política de 3 - " + politicaAux.DesPolitica3;

            if (!string.IsNullOrEmpty(politicaAux.DesPolitica4))
                dtoPolitica.DesPolitica4 = "Política de 4 - " + politicaAux.DesPolitica4;

            return dtoPolitica;
        }

    }
}
