/*
 * Handles choosing services and parts for a workshop screen. PreSelecionaServico checks a newly
 * chosen service against brand rules and user confirmations, then appends it to the in-memory
 * selection lists through AdicionaServico or AlteraServico. ValidaDadosServico decides whether a
 * data-entry dialog appears and which of its fields can be edited. SelecionaServico later saves
 * the accumulated lists: it builds a screen-specific model, fills it by reflection using property
 * names from VariaveisDinamicasTela, persists it, optionally logs it and, for brand SCA, queues an
 * OS-send entry. Questions to the user are raised by throwing a BeltaroException that carries a
 * dialog, and the client repeats the request with the answer filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using Dapper;
using System.Data;
using System.Reflection;
using MelveLin.Veiculo.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Fabrica.Scania;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Utils;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Models.Faturamento;
using Newtonsoft.Json;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina
{
    /// <summary>
    /// Selecionar Serviço
    /// </summary>
    public class SelServicoModulo : BaseModulo
    {

        #region Métodos privados

        /// <summary>
        /// Verifica se o campo está na classe
        /// </summary>
        /// <param name="classe"></param>
        /// <param name="nomeDoCampo"></param>
        /// <returns></returns>
        private bool FindField(object classe, string nomeDoCampo)
        {
            // GetProperty(string) only finds public properties by exact, case-sensitive name, so
            // fields and non-public members make this return false.
            return classe.GetType().GetProperty(nomeDoCampo) != null;
        }

        /// <summary>
        /// Busca o valor do campo
        /// </summary>
        /// <param name="classe"></param>
        /// <param name="nomeDoCampo"></param>
        /// <param name="valor"></param>
        private void GetValorDoCampo(object classe, string nomeDoCampo, out string valor)
        {
            valor = null;
            // When the property is missing, valor stays null. A property whose value is null also
            // yields null rather than an empty string.
            PropertyInfo info = classe.GetType().GetProperty(nomeDoCampo);
            if (info != null)
            {
                valor = info.GetValue(classe)?.ToString();
            }
        }

        /// <summary>
        /// Seta o valor do campo
        /// </summary>
        /// <param name="classe"></param>
        /// <param name="nomeDoCampo"></param>
        /// <param name="valor"></param>
        private void SetValorDoCampo(object classe, string nomeDoCampo, object valor)
        {
            PropertyInfo info = classe.GetType().GetProperty(nomeDoCampo);
            if (info != null)
            {
                // SetValue does not convert types, so the value's runtime type must be assignable
                // to the property type or SetValue throws. A missing property is silently ignored,
                // so a misspelled name in VariaveisDinamicasTela drops the value without any
                // error.
                info.SetValue(classe, valor);
            }
        }

        /// <summary>
        /// Retorna os nomes dos campos que serão utilizados
        /// </summary>
        /// <returns></returns>
        private VariaveisDinamicasSelServico VariaveisDinamicasTela()
        {
            // Maps logical fields to model property names. CampoQuantidadeHora and CampoQuantidade
            // both resolve to Quantidade, and CampoPrecoServico and CampoPrecoPeca both resolve to
            // ValUnitario, so service and part models are filled through the same property names.
            VariaveisDinamicasSelServico result = new VariaveisDinamicasSelServico()
            {
                CampoServico = "Servico",
                CampoQuantidadeHora = "Quantidade",
                CampoUnidadeTempo = "UnidadeTempo",
                CampoPrecoServico = "ValUnitario",
                CampoItemEstoque = "ItemEstoque",
                CampoQuantidade = "Quantidade",
                CampoPrecoPeca = "ValUnitario",
                CampoSituacao = "Situacao",
                CampoMecanico = "Mecanico",
                CampoDescricao = "Descricao",
                CampoMaoDeObra = "Maodeobra"
            };
            return result;
        }

        /// <summary>
        /// Cria o modelo da classe de serviço para cada tela
        /// </summary>
        /// <param name="tela"></param>
        /// <returns></returns>
        private dynamic ModelClasseServico(SelecionaServicoRequest request, SelecionaServicoTelaEnum tela)
        {
            // Only OfiSolicitacao has a service model. Every other origin that reaches this call
            // throws, which stops SelecionaServico before anything is saved for that service.
            switch (tela)
            {
                case SelecionaServicoTelaEnum.OfiSolicitacao:
                    // A new model is created on every call, so each selected service and each
                    // budget check gets its own instance built from the request.
                    return new OfiServicoSolicitadoModulo().CriaModelServicoSolicitado(request);
                default:
                    throw new BeltaroException($"Origem [{tela}] não existe no método ModelClasseServico");
            }
        }

        /// <summary>
        /// Salvas o serviço para cada tela
        /// </summary>
        /// <param name="tela"></param>
        /// <param name="servico"></param>
        private void SalvaServico(SelecionaServicoTelaEnum tela, dynamic servico)
        {
            switch (tela)
            {
                case SelecionaServicoTelaEnum.OfiSolicitacao:
                    // servico is dynamic, so the call binds at run time. It must be the model
                    // built by ModelClasseServico for the same origin, or binding fails.
                    new OfiServicoSolicitadoModulo().InsereOfiServicoSolicitado(servico);
                    break;
                default:
                    throw new BeltaroException($"Origem [{tela}] não existe no método SalvaServico");
            }
        }

        /// <summary>
        /// Cria modelo da classe da peça para cada tela
        /// </summary>
        /// <param name="tela"></param>
        /// <returns></returns>
        private dynamic ModelClassePeca(SelecionaServicoTelaEnum tela)
        {
            switch (tela)
            {
                case SelecionaServicoTelaEnum.OfiSolicitacao:
                    // Returns an empty part model. SelecionaServico then fills ItemEstoque,
                    // Quantidade and ValUnitario on it by reflection.
                    return new OfiPecaSolicitadaModel();
                default:
                    throw new BeltaroException($"Origem [{tela}] não existe no método ModelClassePeca");
            }
        }

        /// <summary>
        /// Salvar peça para cada tela
        /// </summary>
        /// <param name="tela"></param>
        /// <param name="servico"></param>
        private void SalvaPeca(SelecionaServicoTelaEnum tela, dynamic servico)
        {
            switch (tela)
            {
                case SelecionaServicoTelaEnum.OfiSolicitacao:
                    // Binds at run time to the part model created by ModelClassePeca for the same
                    // origin.
                    new OfiPecaSolicitadaModulo().CriaRegistroOfiPecaSolicitada(servico);
                    break;
                default:
                    throw new BeltaroException($"Origem [{tela}] não existe no método SalvaPeca");
            }
        }

        #endregion

        /// <summary>
        /// Seleciona serviço
        /// </summary>
        /// <param name="request"></param>
        public SelecionaServicoResult SelecionaServico(SelecionaServicoRequest request, 
            IScaOsEnviarService moduloScaOsEnviarService, IPecKitServicoModulo moduloPecKitServico, 
            IPecPecasKitModulo moduloPecPecasKitModulo)
        {
            #region Declaração de Variáveis
            // Marca and TipoMarca from this revenda drive every brand-specific branch further
            // down.
            var gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var ofiOrcamentoModulo = new OfiOrcamentoModulo();
            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
            var funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            var ofiMecanicoModulo = new OfiMecanicoModulo();
            // The parameter record is read later for MecanicoServicoTerceiro when a mechanic is
            // assigned.
            var ofiParametroModel = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda);
            string marcaAutorizada = gerRevendaModulo.Marca;
            string tipoMarca = gerRevendaModulo.TipoMarca;
            // sqlLog takes the solicitation's description. Despite its name, numeroOs holds the
            // solicitation's TipoServico, which is compared with GSE below.
            string sqlLog = "";
            string numeroOs = "";
            // valorHora is the hour value, formatted as text, that is passed to the launch log
            // SQL.
            string valorHora = "";
            var sql = "";
            VariaveisDinamicasSelServico variaveisDinamicasTela = VariaveisDinamicasTela();
            SelecionaServicoResult result = new();
            #endregion

            #region Verifica regras de seleção

            // An empty selection is rejected before any check or write runs.
            if (!request.ServicosSelecionados.IsAny())
            {
                throw new BeltaroException("Nenhum serviço selecionado");
            }

            // Altering a service from homologacaoDAV returns an empty result without validating or
            // saving anything.
            if (request.AlteraServico && request.CodigoOrigem == SelecionaServicoTelaEnum.homologacaoDAV)
            {
                return result;
            }

            // Budget check: it adds up price × UnidadeTempo over all selected services and asks
            // ValServicoDentroAprov whether the total fits the approved budget. Example: services
            // with ValServico 100 and 50 and UnidadeTempo 1.5 and 2 give 150 + 100 = 250.
            if (request.ValidaValOrcamento && request.AlteraServico)
            {
                var valorTempoServicos = 0.00;
                var valorTotalQtdTempoServico = 0.00;
                foreach (var item in request.ServicosSelecionados)
                {
                    // The model is built only to test whether the screen's model has Quantidade or
                    // ValUnitario. It is never saved.
                    var modelClasseServico = ModelClasseServico(request, request.CodigoOrigem);
                    
                    if (FindField(modelClasseServico, variaveisDinamicasTela.CampoQuantidadeHora)
                        || FindField(modelClasseServico, variaveisDinamicasTela.CampoPrecoServico))
                    {
                        if (item.ValServico != null)
                        {
                            valorTempoServicos = item.ValServico ?? 0.00;
                        }
                        else if (!request.ValHoraServico.GetValueOrDefault().IsEqual(0))
                        {
                            valorTempoServicos = request.ValHoraServico ?? 0.00;
                        }
                    }

                    valorTotalQtdTempoServico += valorTempoServicos * item.UnidadeTempo;
                }
                // Null Contato, Solicitacao and NroOs are passed as 0. The double total is cast to
                // decimal for the comparison.
                var valServicoValido = ofiOrcamentoModulo.ValServicoDentroAprov(request.Empresa, request.Revenda,
                    request.Contato ?? 0, request.Solicitacao ?? 0, 0, request.NroOs ?? 0, (Decimal)valorTotalQtdTempoServico);

                if (!valServicoValido)
                {
                    throw new BeltaroException("O valor do(s) serviço(s) a ser(em) incluido(s)/alterado é maior que o valor  aprovado em orçamento. \r\nFaça a inclusão/alteração através do orçamento ou de um orçamento complementar e o envie para aprovação.");
                }
            }

            // For these origins only the checks above apply. They return before any service or
            // part is written.
            if (request.CodigoOrigem == SelecionaServicoTelaEnum.ExclusaoServicoPecaDAV
                || request.CodigoOrigem == SelecionaServicoTelaEnum.OfiSolicitacaoAux)
            {
                return result;
            }
            #endregion
            var p = false;
            #region Serviço
            // Each selected service becomes its own record. For each one the steps run in order:
            // build the model, fill it, save it, refresh the OS date, write the optional log, then
            // queue for SCA if needed.
            foreach (ServicoSelecionadoModel item in request.ServicosSelecionados)
            {
                #region Serviço Comum

                p = true;
                //Verifica se o serviço existe no kit
                if (request.CodigoOrigem == SelecionaServicoTelaEnum.ExclusaoServicoPecaDAV
                    || request.CodigoOrigem == SelecionaServicoTelaEnum.OrcamentoDAV)
                {
                    // For OrcamentoDAV, a service already in the request's kit is skipped
                    // entirely, so it is neither saved, logged nor queued. A null Kit is looked up
                    // as 0.
                    if (moduloPecKitServico.ExisteKitServico(request.Empresa, request.Kit ?? 0, item.Servico))
                    {
                        p = false;
                    }
                }
                if (p)
                {
                    //Seleciona Solicitação
                    var solicitacao = ofiSolicitacaoModulo.RetornaTipoServicoSolicitacao(request.Empresa, request.Revenda, request.Contato ?? 0, request.Solicitacao ?? 0);
                    // The same lookup runs for every service. When it returns null, sqlLog and
                    // numeroOs keep their earlier values, which start out empty.
                    if (solicitacao != null)
                    {
                        sqlLog = solicitacao.DesSolicitacao;
                        numeroOs = solicitacao.TipoServico;
                    }
                    // Fields are filled on this fresh model by reflection and bound at run time.
                    // Only properties the model actually has receive values.
                    dynamic servico = ModelClasseServico(request, request.CodigoOrigem);
                    SetValorDoCampo(servico, variaveisDinamicasTela.CampoServico, item.Servico);

                    // Quantity and price are set here only when the model has Quantidade. The
                    // price is the item's ValServico first, else the request's hourly rate when it
                    // is nonzero, else it is left unset.
                    if (FindField(servico, variaveisDinamicasTela.CampoQuantidadeHora))
                    {
                        SetValorDoCampo(servico, variaveisDinamicasTela.CampoQuantidadeHora, item.UnidadeTempo);
                        if (item.ValServico != null)
                        {
                            SetValorDoCampo(servico, variaveisDinamicasTela.CampoPrecoServico, item.ValServico);
                        }
                        else if (!request.ValHoraServico.GetValueOrDefault().IsEqual(0))
                        {
                            SetValorDoCampo(servico, variaveisDinamicasTela.CampoPrecoServico, request.ValHoraServico ?? 0.00);
                        }
                    }
                    // These three are set unconditionally. SetValorDoCampo skips any of them the
                    // model does not have.
                    SetValorDoCampo(servico, variaveisDinamicasTela.CampoUnidadeTempo, item.UnidadeTempo);
                    SetValorDoCampo(servico, variaveisDinamicasTela.CampoDescricao, item.DesResumida);
                    SetValorDoCampo(servico, variaveisDinamicasTela.CampoMaoDeObra, item.Maodeobra);
                    // Writes the labour code, passed through VerificaTamanho with 'N' and 14, into
                    // a property named exactly MAODEOBRA_PAF. Nothing happens if the model has no
                    // such property.
                    SetValorDoCampo(servico, "MAODEOBRA_PAF", FENLEMEXUtils.VerificaTamanho(item.Maodeobra, 'N', 14));

                    // Repeats the price choice for models that have ValUnitario, so a model with a
                    // price but no Quantidade still gets one. When both properties exist, the same
                    // value is written twice.
                    if (FindField(servico, variaveisDinamicasTela.CampoPrecoServico))
                    {
                        if (item.ValServico != null)
                        {
                            SetValorDoCampo(servico, variaveisDinamicasTela.CampoPrecoServico, item.ValServico);
                        }
                        else if (!request.ValHoraServico.GetValueOrDefault().IsEqual(0))
                        {
                            SetValorDoCampo(servico, variaveisDinamicasTela.CampoPrecoServico, request.ValHoraServico ?? 0.00);
                        }
                    }

                    if (marcaAutorizada == "RENNOTIA" && tipoMarca == "C")
                    {
                        if (request.ValHoraServicoGarantia.GetValueOrDefault().IsEqual(0))
                        {
                            SetValorDoCampo(servico, variaveisDinamicasTela.CampoPrecoServico, request.ValHoraServicoGarantia ?? 0.00);
                        }
                    }
                    if (marcaAutorizada == "TOYO" && numeroOs == "GSE")
                    {
                        // For TOYO with service type GSE, the request's hourly rate replaces any
                        // item price set above. A null rate is written as 0.
                        SetValorDoCampo(servico, variaveisDinamicasTela.CampoPrecoServico, request.ValHoraServico ?? 0.00);
                    }
                    // A null ValorSituacao defaults to situation 1.
                    SetValorDoCampo(servico, variaveisDinamicasTela.CampoSituacao, request.ValorSituacao ?? 1);

                    //Set Mecanico
                    if (request.Revenda == (request.RevendaOficina ?? 0))
                    {
                        // A mechanic is assigned only when the request's revenda equals the
                        // workshop revenda; a null RevendaOficina compares as 0. Requisition type
                        // 2 goes to the configured third-party mechanic when it is above 0.
                        // Otherwise the user's own mechanic is used, but only if it is positive
                        // and the model has the field.
                        var mecanicoTerceiro = ofiParametroModel.MecanicoServicoTerceiro ?? 0;
                        var mecanicoUsuario = ofiMecanicoModulo.MecanicoUsuario(request.Empresa, request.Revenda, request.Usuario);
                        if (mecanicoTerceiro > 0 && item.TipoRequisicao == 2)
                        {
                            SetValorDoCampo(servico, variaveisDinamicasTela.CampoMecanico, mecanicoTerceiro);
                        }
                        else if (FindField(servico, variaveisDinamicasTela.CampoMecanico)
                            && (mecanicoUsuario ?? 0) > 0)
                        {
                            SetValorDoCampo(servico, variaveisDinamicasTela.CampoMecanico, mecanicoUsuario);
                        }
                    }

                    // Saving comes before the log and SCA steps below, which read NroLancamento
                    // and NroSolicitacao back from this same model instance.
                    SalvaServico(request.CodigoOrigem, servico);

                    // The OS change date is refreshed once per saved service. The ids are passed
                    // as strings, and a null NroOs becomes an empty string.
                    funcoesGeraisOficinaModulo.AtualizaDataAlteracaoOS(request.Empresa.ToString(),
                        request.Revenda.ToString(), request.NroOs.ToString());

                    // Chooses the hour value for the log. The number is formatted with two
                    // decimals in the current culture, e.g. 85.5 becomes 85.50 (or 85,50 where the
                    // comma is the decimal separator), and 0.5 becomes 0.50.
                    if (marcaAutorizada == "RENNOTIA" && tipoMarca == "C"
                        && request.ValHoraServicoGarantia.GetValueOrDefault().IsEqual(0))
                    {
                        var requestHora = (request.ValHoraServicoGarantia ?? 0.00);
                        valorHora = requestHora.ToString("########0.00");
                    }
                    else if (marcaAutorizada == "TOYO" && numeroOs == "GSE")
                    {
                        var requestHora = (request.ValHoraServico ?? 0.00);
                        valorHora = requestHora.ToString("########0.00");
                    }
                    else if (item.ValServico != null)
                    {
                        var requestHora = (item.ValServico ?? 0.00);
                        valorHora = requestHora.ToString("########0.00");
                    }
                    else if (!request.ValHoraServico.GetValueOrDefault().IsEqual(0))
                    {
                        var requestHora = (request.ValHoraServico ?? 0.00);
                        valorHora = requestHora.ToString("########0.00");
                    }

                    // A log entry is written only when requested and when the model exposes
                    // NroLancamento. The OS argument is empty when NroOs is 0; a null NroOs also
                    // becomes empty through the string concatenation. The amount argument is
                    // always the literal 0,00.
                    if (request.LogLancamento && FindField(servico, "NroLancamento"))
                    {
                        GetValorDoCampo(servico, "NroLancamento", out string nroLancamento);
                        if (request.NroOs == 0)
                        {
                            sql = funcoesGeraisOficinaModulo.SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario, "S", request.Contato + "", nroLancamento, item.Maodeobra, "" + request.Solicitacao, sqlLog, "0,00", valorHora, "", "I");
                        }
                        else
                        {
                            sql = funcoesGeraisOficinaModulo.SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario, "S", request.Contato + "", nroLancamento, item.Maodeobra, "" + request.Solicitacao, sqlLog, "0,00", valorHora, "" + request.NroOs, "I");
                        }
                        // The SQL text built by SQLLogLancamento runs as-is through Execute on the
                        // base module's DbContext.
                        base.DbContext.Execute(sql);
                    }

                    // For SCA, each saved service with a positive Contato is queued with event S.
                    // The ids read back as strings are converted with ToInt.
                    if (marcaAutorizada == "SCA")
                    {
                        if (request.Contato > 0)
                        {
                            GetValorDoCampo(servico, "NroSolicitacao", out string nroSolicitacao);
                            GetValorDoCampo(servico, "NroLancamento", out string nroLancamento);
                            //Gravar Fila de OS
                            moduloScaOsEnviarService.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = request.Contato ?? 0,
                                NroOs = request.NroOs ?? 0,
                                Acao = 00,
                                NroSolicitacao = nroSolicitacao.ToInt(),
                                NroLancamento = nroLancamento.ToInt(),
                                Evento = 'S',
                                DesItemEstoque = "",
                                ItemEstoquePub = "",
                                Quantidade = 0
                            });
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region  Peça
            // Parts are handled after all services. A part already in its kit ends the whole
            // method at once: the alert is appended, BtnCancelarClick is set, and later parts are
            // not saved.
            foreach (PecaSelecionadaModel item in request.PecasSelecionadas)
            {
                //Verifica se existe no kit
                if (moduloPecPecasKitModulo.ExistePecaKit(request.Empresa, item.Kit ?? 0, item.ItemEstoque))
                {
                    result.MensagemAlerta += "Existe uma peça vinculada no cadastro deste serviço, porém esta peça já foi incluída neste kit. Será incluído somente o serviço.";
                    result.BtnCancelarClick = true;
                    return result;
                }
                // A new part model is created for each item, filled by reflection and saved
                // through SalvaPeca for the same origin.
                dynamic item2 = ModelClassePeca(request.CodigoOrigem);
                SetValorDoCampo(item2, variaveisDinamicasTela.CampoItemEstoque, item.ItemEstoque);
                SetValorDoCampo(item2, variaveisDinamicasTela.CampoQuantidade, item.Quantidade);
                // The price written is PrecoPublicoAtual, which goes into ValUnitario through
                // CampoPrecoPeca.
                SetValorDoCampo(item2, variaveisDinamicasTela.CampoPrecoPeca, item.PrecoPublicoAtual);
                SalvaPeca(request.CodigoOrigem, item2);

                // Same SCA queueing as for services, but with event P and the part's
                // DesItemEstoque, ItemEstoquePub and Quantidade.
                if (marcaAutorizada == "SCA")
                {
                    if (request.Contato > 0)
                    {
                        GetValorDoCampo(item2, "NroSolicitacao", out string nroSolicitacao);
                        GetValorDoCampo(item2, "NroLancamento", out string nroLancamento);
                        //Gravar Fila de OS
                        moduloScaOsEnviarService.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato ?? 0,
                            NroOs = request.NroOs ?? 0,
                            Acao = 00,
                            NroSolicitacao = nroSolicitacao.ToInt(),
                            NroLancamento = nroLancamento.ToInt(),
                            Evento = 'P',
                            DesItemEstoque = item.DesItemEstoque,
                            ItemEstoquePub = item.ItemEstoquePub,
                            Quantidade = item.Quantidade
                        });
                    }
                }
            }

            #endregion

            return result;
        }

        /// <summary>
        /// PreSeleciona serviço.
        /// </summary>
        /// <param name="request"></param>
        public PreSelecionaServicoResult PreSelecionaServico(PreSelecionaServicoRequest request)
        {
            var result = new PreSelecionaServicoResult();
            var parametroModulo = new OfiParametroModulo();
            var ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
            var ofiServicoModulo = new OfiServicoModulo();
            var gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            GerRevendaCompleto gerRevenda = gerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda); ;
            // Each flag is true only for 'S'. The paired comparisons cover both char and nullable
            // char; any other value or null counts as false.
            var usaPAFCEF = gerRevenda.UsaPafEcf == (char?)'S' || gerRevenda.UsaPafEcf == 'S';
            var usaNFCE = gerRevenda.UsaNfce == (char?)'S' || gerRevenda.UsaNfce == 'S';
            var homologacao = gerRevenda.Homologacao == (char?)'S' || gerRevenda.Homologacao == 'S';
            var marca = gerRevenda.Marca;
            // The label used in messages is ModeloServico-Maodeobra, plus -DetalhamentoEngenharia
            // when that is present. Example: ModeloServico X, Maodeobra 123 and detail A give
            // X-123-A.
            var descricaoServico = request.ServicoNovoSelecionado.ModeloServico + "-" + request.ServicoNovoSelecionado.Maodeobra;

            #region Marca SCA
            if (marca == "SCA")
            {
                // When the SCA series check is enabled, the vehicle series from the follow-up
                // sheet must appear, wrapped in single quotes, inside the service's ScaDesSerie.
                // Example: series R matches 'P','R' but not 'P','S'.
                var validaSerieMaodeobra = parametroModulo.ObterValidaSerieMaodeobra(request.Empresa, request.Revenda) == (char?)'S';
                if (validaSerieMaodeobra)
                {
                    var scaDesSerie = ofiFichaSeguimentoModulo.ObterScaDesSerie(request.Empresa, request.Chassi);
                    // A service that is not found yields null through ?. and is rejected by the
                    // empty-series check below.
                    var scaDesSerieServico = ofiServicoModulo.ObterServico(request.Empresa, request.ServicoNovoSelecionado.Servico)
                        ?.ScaDesSerie;

                    if (string.IsNullOrEmpty(scaDesSerie))
                    {
                        throw new BeltaroException("Série do veículo não informada na ficha de seguimento. \r\n Lançamento deste serviço não permitida.");
                    }
                    if (string.IsNullOrEmpty(scaDesSerieServico))
                    {
                        throw new BeltaroException("Série do Serviço não informada no cadastro de Serviço. \r\n Lançamento deste serviço não permitida.");
                    }
                    if (!scaDesSerieServico.Contains("'" + scaDesSerie + "'"))
                    {
                        throw new BeltaroException("Série do Serviço diferente da série do veículo. \r\n Lançamento deste serviço não permitida.");
                    }
                }
            }
            #endregion

            if (!string.IsNullOrEmpty(request.ServicoNovoSelecionado.DetalhamentoEngenharia))
            {
                descricaoServico += "-" + request.ServicoNovoSelecionado.DetalhamentoEngenharia;
            }

            #region Serviço que requer autorização
            // A service that needs authorization only adds a warning to MensagemAlerta; processing
            // continues.
            if (!request.UtilizaApontamento
                && request.Autorizacao == "*")
            {
                result.MensagemAlerta += string.Format("O serviço [{0}] necessita de autorização.", descricaoServico);
            }
            #endregion

            #region Marca FORD
            if (marca == "FORD")
            {
                // For FORD, when the labour code has a different replacement, the first call
                // throws a yes/no dialog. The client resends with
                // PerguntaRequisicaoMaodeobraAntiga set, and any answer other than S aborts.
                string maodeobraNova = new ForDeParaGsltsModulo().ObterMaodeobraNova(request.Empresa, request.ServicoNovoSelecionado.Maodeobra);
                if (!(string.IsNullOrEmpty(maodeobraNova))
                    && maodeobraNova != request.ServicoNovoSelecionado.Maodeobra)
                {
                    if (string.IsNullOrEmpty(request.PerguntaRequisicaoMaodeobraAntiga))
                    {
                        var mensagem = $"Mão-de-Obra [{request.ServicoNovoSelecionado.Maodeobra}]" +
                            $" foi substituída pela Mão-de-Obra [{maodeobraNova}]. Confirma requisição" +
                            " da Mão-de-Obra antiga ?";
                        BeltaroDialogConfirmationModel configurations = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);
                        throw new BeltaroException("Operação necessita de confirmação", dialog: configurations);
                    }
                    else if (request.PerguntaRequisicaoMaodeobraAntiga != "S")
                    {
                        throw new BeltaroException("Ação não realizada!");
                    }
                }
            }
            #endregion

            // When altering, a request that already has selected services and does not ask for the
            // list returns early. In that case the result's lists are left unset.
            if (request.AlteraServico)
            {
                if (request.ServicosSelecionados.IsAny() && !request.RetornaLista)
                {
                    return result;
                }

                AlteraServico(request, gerRevenda, usaPAFCEF, usaNFCE, homologacao);
            }
            else
            {
                AdicionaServico(request, result, gerRevenda, usaPAFCEF, usaNFCE, homologacao, marca);
            }
            // The result returns the request's own list instances, which now include any
            // additions.
            result.PecasSelecionadas = request.PecasSelecionadas;
            result.ServicosSelecionados = request.ServicosSelecionados;
            return result;
        }

        /// <summary>
        /// Alterar Serviço
        /// </summary>
        /// <param name="request"></param>
        /// <exception cref="BeltaroException"></exception>
        private void AlteraServico(PreSelecionaServicoRequest request, GerRevendaCompleto gerRevenda, bool usaPAFCEF, bool usaNFCE, bool homologacao)
        {
            // A description containing two consecutive single quotes is rejected.
            if (request.ServicoNovoSelecionado.DesResumida.IndexOf("''") > -1)
            {
                throw new BeltaroException("Campo não pode conter o(s) caracter(es) [{0}].");
            }
            if (string.IsNullOrEmpty(request.ServicoNovoSelecionado.DesResumida))
            {
                throw new BeltaroException("O serviço não pode ser selecionado. Descrição do serviço em branco.");
            }
            // A null list is created so the service can be appended.
            if (request.ServicosSelecionados == null)
            {
                request.ServicosSelecionados = new List<ServicoSelecionadoModel>();
            }

            ServicoSelecionadoModel _ = request.ServicoNovoSelecionado;
            // When usaPAFCEF and homologacao are both true, the labour code passes through
            // VerificaTamanho with 'N' and 14 before the service is added.
            if (usaPAFCEF
                && homologacao)
            {
                _.Maodeobra = FENLEMEXUtils.VerificaTamanho(request.ServicoNovoSelecionado.Maodeobra, 'N', 14);
            }
            request.ServicosSelecionados.Add(_);

            // A new DAV record is created only when all of these hold: usaPAFCEF (or NFC-e with
            // state SC), an OS maintenance screen, positive Contato and NroOs, a non-empty TipoOs,
            // and homologation. A null Contato or NroOs fails the > 0 tests.
            if ((usaPAFCEF || (usaNFCE && gerRevenda.Uf == "SC"))
                && request.MntOrdemServico
                && request.Contato > 0
                && request.NroOs > 0
                && !string.IsNullOrEmpty(request.TipoOs)
                && homologacao)
            {
                GeraNovoDAVOS(request.Empresa, request.Revenda, request.Contato ?? 0, request.NroOs ?? 0, request.TipoOs, request.NroSolicitacao);
            }
        }

        /// <summary>
        /// Adiciona serviço
        /// </summary>
        /// <param name="request"></param>
        /// <exception cref="BeltaroException"></exception>
        private void AdicionaServico(PreSelecionaServicoRequest request, PreSelecionaServicoResult result,
            GerRevendaCompleto gerRevenda, bool usaPAFCEF, bool usaNFCE, bool homologacao, string marca)
        {
            // Duplicates are detected by Servico code alone. A repeat adds a warning and leaves
            // both lists unchanged.
            if (VerServico(request.ServicosSelecionados, request.ServicoNovoSelecionado))
            {
                result.MensagemAlerta += "\r\nEste item já foi selecionado.";
                return;
            }

            // Time precedence: the service's UnidadeTempo, replaced by a positive QtdHoras,
            // replaced in turn by Qtd when SolicitaQtd is set. Example: UnidadeTempo 1, QtdHoras
            // 2.5 and SolicitaQtd false give 2.5.
            var qtdTempo = request.ServicoNovoSelecionado.UnidadeTempo;
            var desResumida = request.ServicoNovoSelecionado.DesResumida.Trim();
            if (request.QtdHoras.GetValueOrDefault() > 0)
            {
                qtdTempo = request.QtdHoras.GetValueOrDefault();
            }
            // When the user was asked for a quantity, the typed quantity and description replace
            // the defaults and are validated. Zero is allowed only with AceitaQtdZerada;
            // negatives, blank descriptions and doubled single quotes are rejected.
            if (request.SolicitaQtd)
            {
                qtdTempo = request.Qtd;
                desResumida = request.Descricao;
                if (desResumida.IndexOf("''") > -1)
                {
                    throw new BeltaroException("Campo não pode conter o(s) caracter(es) [{0}].");
                }
                if (!request.AceitaQtdZerada && qtdTempo.IsEqual(0))
                {
                    throw new BeltaroException("O serviço não pode ser selecionado. Tempo do serviço zerado.");
                }
                if (qtdTempo < 0)
                {
                    throw new BeltaroException("O serviço não pode ser selecionado. Tempo do serviço negativo.");
                }
                if (string.IsNullOrEmpty(desResumida))
                {
                    throw new BeltaroException("O serviço não pode ser selecionado. Descrição do serviço em branco.");
                }
            }

            List<string> lista = new() { "M0041", "M0051", "M0061", "M0071", "M0081", "M0091",
                    "M0101", "M0111", "M0121", "M0131", "MKI", "TO" };
            // For GM with a standard VIN configured, a service whose trimmed labour code is in the
            // list must have CodServGm filled in.
            if (new GmcPadraoVinModulo().ExisteGmcPadraoVin() && marca == "GM"
                && string.IsNullOrEmpty(request.ServicoNovoSelecionado.CodServGm)
                && lista.Contains(request.ServicoNovoSelecionado.Maodeobra.Trim()))
            {
                throw new BeltaroException("[Cód. Serviço GM] no cadastro de serviço");
            }

            if (request.ServicosSelecionados == null)
            {
                request.ServicosSelecionados = new List<ServicoSelecionadoModel>();
            }

            ServicoSelecionadoModel _ = request.ServicoNovoSelecionado;
            if (usaPAFCEF
                && homologacao)
            {
                _.Maodeobra = FENLEMEXUtils.VerificaTamanho(request.ServicoNovoSelecionado.Maodeobra, 'N', 14);
            }
            // The chosen description and time are written onto the new service before it is
            // appended.
            _.DesResumida = desResumida;
            _.UnidadeTempo = qtdTempo;
            request.ServicosSelecionados.Add(_);
            // All new parts are appended together with the service. Duplicate parts are not
            // checked here.
            request.PecasSelecionadas.AddRange(request.PecasNovasSelecionadas);

            // Same DAV creation condition as in AlteraServico.
            if ((usaPAFCEF || (usaNFCE && gerRevenda.Uf == "SC"))
                && request.MntOrdemServico
                && request.Contato > 0
                && request.NroOs > 0
                && !string.IsNullOrEmpty(request.TipoOs)
                && homologacao)
            {
                GeraNovoDAVOS(request.Empresa, request.Revenda, request.Contato ?? 0, request.NroOs ?? 0, request.TipoOs, request.NroSolicitacao);
            }
        }

        /// <summary>
        /// Verifica se o serviço já foi selecionado
        /// </summary>
        public bool VerServico(List<ServicoSelecionadoModel> servicos, ServicoSelecionadoModel servico)
        {
            // A null list counts as nothing selected. Matching is by Servico code only.
            return servicos != null && servicos.Exists(x => x.Servico == servico.Servico);
        }

        /// <summary>
        /// Gera um novo dav
        /// </summary>
        public void GeraNovoDAVOS(int empresa, int revenda, long contato, int nroOs, string tipoOs, int? nroSolicitacao)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(empresa, revenda);

            // For SCA with TipoOs C, the solicitation number is appended, so C and 7 give C7. A
            // null nroSolicitacao appends nothing.
            if (gerRevendaModulo.Marca == "SCA" && tipoOs == "C")
            {
                tipoOs += nroSolicitacao.ToString();
            }

            // The DAV number comes from BuscaProximoNumero with table OFI_ORDEM_SERVICO and column
            // NRO_OS. It is stored as DavOs next to the existing nroOs.
            int davOs = new FuncoesGerais().BuscaProximoNumero(empresa, revenda, "OFI_ORDEM_SERVICO", "NRO_OS");
            OfiDavOsModulo ofiDavOsModulo = new OfiDavOsModulo();
            ofiDavOsModulo.CriaRegistroOfiDavOs(new OfiDavOsModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                NroOs = nroOs,
                TipoOs = tipoOs,
                DavOs = davOs
            });
        }

        /// <summary>
        /// Verifica se os dados dos serviços é válido
        /// </summary>
        /// <param name="request"></param>
        public ValidaDadosServicoResult ValidaDadosServico(ValidaDadosServicoRequest request)
        {
            var funcoesGerais = new FuncoesGerais();
            var gerRevendaMarca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;
            // Uses the same time precedence as AdicionaServico, except that there is no
            // SolicitaQtd override.
            double tempoSelecionado = request.ServicoNovoSelecionado.UnidadeTempo;
            if (request.QtdHoras.GetValueOrDefault() > 0)
            {
                tempoSelecionado = request.QtdHoras.GetValueOrDefault();
            }
            var result = new ValidaDadosServicoResult();
            // The data dialog is shown only when adding a service not yet selected that asks for a
            // quantity and has no Maodeobra2. Otherwise every result flag keeps its default.
            if (!request.AlteraServico && !VerServico(request.ServicosSelecionados, request.ServicoNovoSelecionado)
                && request.SolicitaQtd
                && string.IsNullOrEmpty(request.Maodeobra2))
            {
                result.MostrarTelaDadosServico = true;
                result.ValorEnabled = true;
                // Value editing needs both permission 260 and a category permission for T. For
                // RENNOTIA, a zero selected time turns it back on regardless of those permissions.
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 260)
                    || !new OfiCategoriaServicoModulo().PermiteAltValorTempo(request.Empresa, request.ServicoNovoSelecionado.Servico, "T"))
                {
                    result.ValorEnabled = false;
                }
                if (gerRevendaMarca == "RENNOTIA" && tempoSelecionado.IsEqual(0))
                {
                    result.ValorEnabled = true;
                }
                // Description editing depends only on permission 557.
                result.DescricaoEnabled = funcoesGerais.PermissaoFuncao(request.Usuario, 557);
            }
            return result;
        }

        /// <summary>
        /// Remove um serviço da lista
        /// </summary>
        public RemoverServicoResult RemoverServico(RemoverServicoRequest request)
        {
            var result = new RemoverServicoResult();

            // Deletion takes two steps. Without an answer, a yes/no dialog is thrown; the client
            // repeats the call with S to delete, and any other answer ends in an error.
            if (string.IsNullOrEmpty(request.PerguntaExcluirServico))
            {
                BeltaroDialogConfirmationModel configurations = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                throw new BeltaroException("Operação necessita de confirmação", dialog: configurations);
            }
            else
            {
                if (request.PerguntaExcluirServico == "S")
                {
                    // Every entry with that service code is removed, together with all parts
                    // linked to it. An unknown code throws instead.
                    if (request.ServicosSelecionados.Exists(x => x.Servico == request.ServicoRemovido))
                    {
                        request.PecasSelecionadas.RemoveAll(x => x.Servico == request.ServicoRemovido);
                        request.ServicosSelecionados.RemoveAll(x => x.Servico == request.ServicoRemovido);
                    }
                    else
                    {
                        throw new BeltaroException("Nenhum item encontrado!");
                    }
                }
                else
                {
                    throw new BeltaroException("Nenhum item excluído!");
                }
            }
            // The result returns the request's own lists after removal.
            result.PecasSelecionadas = request.PecasSelecionadas;
            result.ServicosSelecionados = request.ServicosSelecionados;
            return result;
        }
    }
}
