/*
 * Exposes the HTTP endpoints behind the service-order (OS) maintenance screen and its lookups,
 * reports, part allocation, seller and integration features. Almost every action is a thin
 * pass-through. It binds route, query-string or body values, hands them to one of the module
 * objects held in fields or built on the spot, and returns the result either wrapped in Ok or as a
 * FileResponse for binary output. Most reads are keyed by empresa, revenda and OS number, and some
 * use contato instead or as well. Several actions take an optional perguntaSimNao flag that
 * defaults to false and is forwarded unchanged, so the module decides what that flag changes. Only
 * a handful of actions catch exceptions themselves and convert them into a status code.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.DTO.Responses.Geral;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Oficina.Model;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.Oficina.Modulo;
using MimeKit;
using MelveLin.Application.Oficina.Modulo;
using System.Collections.Generic;
using MelveLin.Oficina.Model;
using MelveLin.DTO.Results;
using System.Collections.Generic;
using MelveLin.Pecas.Modulos;
using MelveLin.Modulos.Geral;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [Route("Oficina/OrdemServico/MntOrdemServico")]
    [ApiController]
    public partial class OfiOrdemServicoController : MelveLinControllerBase<OfiOrdemServicoController>
    {
        
        #region Instâncias

        /// <summary>
        /// Injected database context. Only AlocarDevolverPecasPorOs uses it, to build a set of
        /// modules that all receive this same context instance.
        /// </summary>
        private readonly IMelveLinDbContext dbContext;
        /// <summary>
        /// Main module for this screen; most actions delegate to it. Like the other field
        /// initialisers below, it is created once per controller instance, and ASP.NET Core creates
        /// controller instances per request by default.
        /// </summary>
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
        private readonly OfiRelatorioVisitaModulo ofiRelatorioVisitaModulo = new OfiRelatorioVisitaModulo();
        /// <summary>
        /// Application-layer OS module, used for the save, validate, close, delete, reopen and
        /// check-in flows. It is built with no context argument, unlike the instance that
        /// AlocarDevolverPecasPorOs constructs with dbContext.
        /// </summary>
        private readonly MelveLin.Application.Oficina.Modulo.OrdemServicoModulo ordemServicoModulo = new MelveLin.Application.Oficina.Modulo.OrdemServicoModulo();
        /// <summary>
        /// Category module, used only by SelRegistroCategoriaOS.
        /// </summary>
        private readonly OfiCategoriaOSModulo moduloCagetoria = new OfiCategoriaOSModulo();
        private readonly OfiImpressoesOsModulo ofiImpressoesOsModulo = new OfiImpressoesOsModulo();
        /// <summary>
        /// Log module that supplies the two integration-log tabs of the maintenance screen.
        /// </summary>
        private readonly MelveLin.Fabrica.VW.Modulo.IlsLogModulo ilsLogModulo = new MelveLin.Fabrica.VW.Modulo.IlsLogModulo();
        /// <summary>
        /// Change-log module, used only by the LogAlteracoes tab.
        /// </summary>
        private readonly MelveLin.Geral.Modulos.GerLogLancamentoModulo gerLogLancamentoModulo = new MelveLin.Geral.Modulos.GerLogLancamentoModulo();
        private readonly RelatorioCheckListOsModulo relatorioCheckListOsModulo = new RelatorioCheckListOsModulo();
        /// <summary>
        /// Integration module used by AtualizaGradeXentry and PortalXEntry, which only read data.
        /// </summary>
        private readonly MelveLin.Fabrica.RENNOTIA.Modulo.RennotiaProcessoXentryModulo moduloXentry = new MelveLin.Fabrica.RENNOTIA.Modulo.RennotiaProcessoXentryModulo();
        /// <summary>
        /// Second integration module, used by the actions that change control data or send and
        /// resend requests: AlteraControleXentry, EnviaXEntry and ReenviaXEntry.
        /// </summary>
        private readonly MelveLin.Application.Fabrica.RENNOTIA.Modulos.IntegracaoXentryModulo rennotiaModuloXEntry = new Application.Fabrica.RENNOTIA.Modulos.IntegracaoXentryModulo();
        private readonly MelveLin.Oficina.Modulo.RelatorioControleServicoOapModulo relatorioControleServicoOapModulo = new MelveLin.Oficina.Modulo.RelatorioControleServicoOapModulo();
        /// <summary>
        /// Parameterless instance, used only for the select and remove steps of part allocation;
        /// the allocation commit itself builds its own instance with dbContext.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo = new MelveLin.Oficina.Modulo.OfiPecaSolicitadaModulo();
        /// <summary>
        /// Mechanic lookup module used by SelRegistroMecanico; SelRegistroMecanicoFiltro goes
        /// through ofiOrdemServicoModulo instead.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiMecanicoModulo ofiMecanicoModulo = new MelveLin.Oficina.Modulo.OfiMecanicoModulo();
        /// <summary>
        /// Used by ObterListaPecasDisponiveisPorOs to list parts of an OS filtered by a situation
        /// character.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiPecaOSModulo ofiPecaOSModulo = new MelveLin.Oficina.Modulo.OfiPecaOSModulo();
        private readonly MelveLin.Oficina.Modulo.OfiCheckVeiculoModulo ofiCheckVeiculoModulo = new MelveLin.Oficina.Modulo.OfiCheckVeiculoModulo();
        /// <summary>
        /// The framework calls this constructor through dependency injection; the context it
        /// supplies is stored for the part-allocation action.
        /// </summary>
        public OfiOrdemServicoController(IMelveLinDbContext dbContext)
        {
            this.dbContext = dbContext;
        }
        #endregion


        /// <summary>
        /// Libera o Lancamento
        /// </summary>

        [HttpPostBeltaro("LiberarLcto", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<ListaBotõesTelaManutencaoOrdemServico> LiberarLcto(AbreFechaLCTOModel model)
        {
            // Returns the button list the screen should show after the entry is released, so the
            // client can refresh its buttons from this response.
            return Ok(ofiOrdemServicoModulo.LiberarLcto(model));
        }


        /// <summary>
        /// Fecha o Lançamento
        /// </summary>

        [HttpPostBeltaro("FechaLcto", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<ListaBotõesTelaManutencaoOrdemServico> FechaLcto(AbreFechaLCTOModel model)
        {
            // Mirror of LiberarLcto. It takes the same model type and returns the button list for
            // the closed state.
            return Ok(ofiOrdemServicoModulo.FechaLcto(model));
        }

        /// <summary>
        /// Atualiza a observação da OS no Auto Shop
        /// </summary>

        [HttpPutBeltaro("AtualizarObservacaoOsAutoShop",HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<string> AtualizarObservacaoOsAutoShop(OrdemServicoAtendimentoObsModel model)
        {
            // The module call returns nothing here, so a fixed confirmation text is sent back; any
            // failure has to surface as an exception from the module.
            ofiOrdemServicoModulo.AtualizarObservacaoOsAutoShop(model);
            return Ok("Ordem de serviço atualizada com sucesso.");
        }
        
        /// <summary>
        /// Retorna a observação da OS no Auto Shop
        /// </summary>

        [HttpGetBeltaro("RetornarObservacaoOsAutoShop/{Empresa}/{Revenda}/{Contato}/{NroOS}", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<string> RetornarObservacaoOsAutoShop(int Empresa,int Revenda, long Contato, int NroOS)
        {
            // Keyed by contato as well as NroOS. Contato is a long here while several other
            // actions bind it as int.
            return Ok(ofiOrdemServicoModulo.RetornarObservacaoOsAutoShop(Empresa, Revenda, Contato, NroOS));
        }

        /// <summary>
        /// Lista simples
        /// </summary>
        [HttpPostBeltaro("/Oficina/OrdemServico/ListaSimples", HttpStatusCode412)]
        public ActionResult<SQLPaginacaoResultado<OfiOrdemServicoSimplesModel>> ObterListaOfiOrdemServicoSimples(
            OfiOrdemServicoSimplesFiltroModel parametros,
            int numeroPagina = 0,
            int registrosPorPagina = 0)
        {
            // numeroPagina and registrosPorPagina default to 0 when absent from the query string
            // and are forwarded unchanged, so all paging decisions happen inside the module.
            return Ok(ofiOrdemServicoModulo.ObterListaOfiOrdemServicoSimples(parametros, numeroPagina, registrosPorPagina));
        }

        /// <summary>
        /// Adiciona serviço na OS
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPostBeltaro("IncluiServicoOS", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<ManutencaoAtendimentoServicosItem> IncluiServicoOS(ManutencaoAtendimentoServicosItem parametros)
        {
            // A new module is created per call instead of using a field. The null, false and true
            // that follow are fixed positional options for InserirServico.
            MelveLin.Application.Oficina.Modulo.AtendimentoOficinaModulo atendimentoOficinaModulo = new MelveLin.Application.Oficina.Modulo.AtendimentoOficinaModulo();
            // Returns the service item as InserirServico hands it back, not the request object
            // that was posted.
            return Ok(atendimentoOficinaModulo.InserirServico(parametros, null, false, true));
        }

        /// <summary>
        /// Obtem Dados de Ordem de Serviço
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpGetBeltaro("/Oficina/OrdemServico/{Empresa}/{Revenda}/{NroOs}", HttpStatusCode412)]
        public ActionResult<OfiOrdemServicoComSolicitacaoModel> ObterOrdemServico(int Empresa, int Revenda, int NroOs)
        {
            // Absolute route, so it ignores the controller-level route prefix. The returned model
            // also carries the OS's requests.
            return Ok(ofiOrdemServicoModulo.ObterOrdemServico(Empresa, Revenda, NroOs));
        }

        /// <summary>
        /// Adiciona peça na OS
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPostBeltaro("IncluiPecaOS", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<OfiPecaSolicitadaModel> IncluiPecaOS(SelPecaPaiInsereNaSelecaoModel parametros)
        {
            // Uses fresh AtendimentoOficinaModulo and PecParametroModulo instances. The false and
            // the two nulls are fixed options passed to InserirPeca for every call from this
            // endpoint.
            return Ok(new MelveLin.Application.Oficina.Modulo.AtendimentoOficinaModulo().InserirPeca(parametros, false, null, new MelveLin.Pecas.Modulos.PecParametroModulo(), null));
        }

        /// <summary>
        /// Adiciona peça e serviço na OS
        /// </summary>
        [HttpPostBeltaro("IncluiPecasServicosOS", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<ResultPecaServicoInsereNaSelecaoModel> IncluiPecasServicosOS(SelPecaServicoInsereNaSelecaoModel parametros)
        {
            // Inserts parts and services together in one module call, with two false flags, a null
            // and a new parameter module passed positionally.
            return Ok(new MelveLin.Application.Oficina.Modulo.AtendimentoOficinaModulo().IncluiPecasServicosOS(parametros, false, false, null, new MelveLin.Pecas.Modulos.PecParametroModulo()));
        }

        /// <summary>
        /// Adiciona Filtro para Resumo de Ordem de Serviço
        /// </summary>
        [HttpPostBeltaro("ProcurarRegistrosOS", HttpStatusCode412)]
        public ActionResult<OfiOrdemServicoResponse> ObterTotalizadorOrdemServico(OfiOrdemServicoRequest request)
        {
            // Returns totals for the search filter in request; the route name describes the
            // search, the method name the totalling.
            return Ok(ofiOrdemServicoModulo.ObterTotalizadorOrdemServico(request));
        }


        /// <summary>
        /// Obtem Vendedores para Select
        /// </summary>
        [HttpGet("ObterVendedores/{empresa}/{revenda}"),
         ProducesResponseType(200, Type = typeof(IList<MelveLin.DTO.Results.Faturamento.ObterVendedoresItemResult>)),
         ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string)),
         ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel)),
         ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<MelveLin.DTO.Results.Faturamento.ObterVendedoresItemResult>> ObterVendedores(int empresa, int revenda)
        {
            // One of the few actions that catches exceptions itself instead of letting them
            // propagate.
            try
            {
                // The null, null and true are fixed filter options for ObterVendedores; only
                // empresa and revenda come from the route.
                return Ok(new MelveLin.Faturamento.Modulo.FatVendedorModulo().ObterVendedores(empresa, revenda, null, null, true));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an ObjectResult carrying a status
                // code and a body.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // When the mapped result has no status code, GetValueOrDefault(500) turns it into
                // a 500, so a failure always returns some error status rather than 200.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Retorna Registro da Categoria da Ordem de Serviço
        /// </summary>
        [HttpPostBeltaro("SelRegistroCategoriaOS", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroCategoriaOS(SelRegistroOfiCategoriaOS pFiltro)
        {
            try
            {
                // The true is a fixed second argument to the category lookup; failures follow the
                // same mapping as ObterVendedores.
                return Ok(moduloCagetoria.SelRegistroOfiCategoriaOS(pFiltro,true));
            }
            catch (Exception ex)
            {
                // Same exception-to-status mapping as in ObterVendedores, with 500 used when no
                // code is set.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Seleciona o Registro de Marcas
        /// </summary>

        [HttpPostBeltaro("SelRegistroMarcas", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroMarcas(SelRegistroMarcasModulo model)
        {
            // Builds the lookup object statically from the posted model. The results are filled
            // only when execute() runs on the next line.
            var pSqlBusca = SelRegistroMarcasModulo.SelRegistroListaMarcas(model,true);
            // Must run before returning; otherwise the object is sent without its query results.
            pSqlBusca.execute();
            // Returned directly rather than through Ok. The implicit conversion of
            // ActionResult<SelRegistro> still sends it as the response value.
            return pSqlBusca;
        }
        /// <summary>
        /// Seleciona o Registro de Vendedores
        /// </summary>

        [HttpPostBeltaro("SelRegistroVendedores", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroVendedores(MelveLin.DTO.Models.Faturamento.FatVendedorSelRegistro pFiltro)
        {
            // Same build-then-execute sequence as SelRegistroMarcas, using the general seller
            // search.
            var pSqlBusca = MelveLin.Faturamento.Modulo.FatVendedorModulo.SelRegistroBuscaVendedor(pFiltro);
            pSqlBusca.execute();
            // Wrapped in Ok here, unlike the marks and maintenance-screen seller lookups, which
            // return the object directly.
            return Ok(pSqlBusca);
        }

        /// <summary>
        /// Seleciona o Registro de Vendedores para a Tela de Manutenção de Ordem de Serviço
        /// </summary>

        [HttpPostBeltaro("SelRegistroVendedoresOrdemServicoManutencao", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroVendedoresOrdemServicoManutencao(MelveLin.DTO.Models.Faturamento.FatVendedorSelRegistro pFiltro)
        {
            // Seller search variant specific to the OS maintenance screen; execute() on the next
            // line fills it before it is returned.
            var pSqlBusca = MelveLin.Faturamento.Modulo.FatVendedorModulo.SelRegistroBuscaVendedorOrdemServicoManutencao(pFiltro);
            pSqlBusca.execute();
            return pSqlBusca;
        }

        #region Manutenção OS

        /// <summary>
        /// Obtém list com todos os dados necessários da aba Manutencao/Servicos.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<ObterOrdemServicoManutencaoModel> Manutencao(int Empresa, int Revenda, int NroOS)
        {
            // Returns the whole model for the maintenance services tab in one call.
            return Ok(ofiOrdemServicoModulo.ObterOrdemServicoManutencao(Empresa, Revenda, NroOS));
        }

        /// <summary>
        /// Obtém list Manutencao da aba Pecas.                                                                               
        /// </summary> 
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/Pecas/{Empresa}/{Revenda}/{NroOS}/{DepartamentoUsuario}/{CodigoCliente}")]
        public ActionResult<ObterOrdemServicoManutencaoPecasModel> Pecas(int Empresa, int Revenda, int NroOS, int DepartamentoUsuario, int CodigoCliente)
        {
            // The inner ObterRentabilidadebyPecas call runs first, with the fixed letter E and the
            // user's department and client code. Its result is then passed into
            // ObterOrdemServicoManutencaoPecas, so the parts tab is built from that profitability
            // data.
            return Ok(ofiOrdemServicoModulo.ObterOrdemServicoManutencaoPecas(Empresa, Revenda, NroOS, ordemServicoModulo.ObterRentabilidadebyPecas(Empresa, Revenda, NroOS, DepartamentoUsuario, CodigoCliente, "E")));
        }

        /// <summary>
        /// Retorna os registros solicitados pela grid de serviço na tela de Manutenção de Ordem de Serviços.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/Servicos/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<RetornaTotalizaServicoModel> Servicos(int Empresa, int Revenda, int NroOS)
        {
            // Returns the requested services together with their totals for the services grid.
            return Ok(ofiOrdemServicoModulo.RetornaServicoRequisitados(Empresa, Revenda, NroOS));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários da aba Manutencao/Servicos/Cancelados.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/Servicos/Cancelados/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<List<ObterOrdemServicoManutencaoServicosCanceladosModel>> ServicosCancelados(int Empresa, int Revenda, int NroOS)
        {
            // Only cancelled services of the OS are returned here; active ones come from Servicos.
            return Ok(ofiOrdemServicoModulo.ObterOrdemServicoManutencaoServicosCancelados(Empresa, Revenda, NroOS));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários da abas Manutencao/Servicos/SolicitacoesAtivas.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/Solicitacoes/Ativas/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<ObterOrdemServicoManutencaoSolicitacoesAtivasModel> SolicitacoesAtivas(int Empresa, int Revenda, int NroOS)
        {
            // Active requests are looked up by OS number.
            return Ok(ofiOrdemServicoModulo.ObterOrdemServicoManutencaoSolicitacoesAtivas(Empresa, Revenda, NroOS));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários da abas Manutencao/Servicos/SolicitacoesCanceladas.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/Solicitacoes/Canceladas/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<List<ObterOrdemServicoManutencaoSolicitacoesCanceladasModel>> SolicitacoesCanceladas(int Empresa, int Revenda, int Contato)
        {
            // Unlike SolicitacoesAtivas, cancelled requests are looked up by contato rather than
            // NroOS, so the route segment after revenda is a contact id.
            return Ok(ofiOrdemServicoModulo.ObterOrdemServicoManutencaoSolicitacoesCanceladas(Empresa, Revenda, Contato));
        }

        /// <summary>
        /// Obtém list Manutencao da aba RelatorioVisita.                                                                               
        /// </summary> 
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/RelatorioVisita/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<List<OfiRelatorioVisitaModel>> RelatorioVisita(int Empresa, int Revenda, int NroOS)
        {
            // Same data as ObterOrdemServicoManutencaoRelatorioVisita further down, but served by
            // ofiRelatorioVisitaModulo instead of ofiOrdemServicoModulo.
            return Ok(ofiRelatorioVisitaModulo.ObterOrdemServicoManutencaoRelatorioVisita(Empresa, Revenda, NroOS));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários da aba Manutencao/Servicos/Outras_Informações.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/OutrasInformacoes/{Empresa}/{Revenda}/{NroOS}/{Contato}")]
        public ActionResult<ObterOrdemServicoManutencaoOutrasInformacoesModel> OutrasInformacoes(int Empresa, int Revenda, int NroOS, int Contato)
        {
            // Served by the application-layer ordemServicoModulo rather than
            // ofiOrdemServicoModulo; needs both NroOS and Contato.
            return Ok(ordemServicoModulo.ObterOrdemServicoManutencaoOutrasInformacoes(Empresa, Revenda, NroOS, Contato));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários da aba Manutencao/Servicos/LogAlteracoes.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/LogAlteracoes/{Empresa}/{Revenda}/{NroOS}/{Contato}")]
        public ActionResult<List<ObterOrdemServicoManutencaoLogAlteracoesModel>> LogAlteracoes(int Empresa, int Revenda, int NroOS, int Contato)
        {
            // The change log is read through the general log module using both NroOS and Contato.
            return Ok(gerLogLancamentoModulo.ObterOrdemServicoManutencaoLogAlteracoes(Empresa, Revenda, NroOS, Contato));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários da aba Manutencao/Servicos/IntegracaoVWSaga2.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/IntegracaoVWSaga2/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<List<IntegracaoVWSaga2Model>> IntegracaoVWSaga2(int Empresa, int Revenda, int NroOS)
        {
            // First of the two integration-log tabs served by ilsLogModulo.
            return Ok(ilsLogModulo.ObterIntegracaoVWSaga2(Empresa, Revenda, NroOS));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários da aba Manutencao/Servicos/IntegracaoVWElsaProReserveEtka.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/IntegracaoVWElsaProReserveEtka/{Empresa}/{Revenda}/{NroOS}/{Contato}")]
        public ActionResult<List<IntegracaoVWElsaProReserveEtkaModel>> IntegracaoVWElsaProReserveEtka(int Empresa, int Revenda, int NroOS, int Contato)
        {
            // Second integration-log tab; it also needs contato, unlike the previous one.
            return Ok(ilsLogModulo.ObterIntegracaoVWElsaProReserveEtka(Empresa, Revenda, NroOS, Contato));
        }

        /// <summary>
        /// Obtém list com as reimpressões da OS.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/ReimpressoesOS/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<List<ReimpressoesOSModel>> ReimpressoesOS(int Empresa, int Revenda, int NroOS)
        {
            // Lists the reprints recorded for the OS; ObterReimpressoesOS below returns the same
            // model type through ofiOrdemServicoModulo.
            return Ok(ofiImpressoesOsModulo.ObterReimpressoesOS(Empresa, Revenda, NroOS));
        }

        /// <summary>
        /// Obtém list com todos os dados necessários do botão AutoService.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/AutoService/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<AutoServiceVWModel> AutoService(int Empresa, int Revenda, int NroOS)
        {
            // Feeds the AutoService button with a single model for the OS.
            return Ok(ofiOrdemServicoModulo.ObterAutoServiceVW(Empresa, Revenda, NroOS));
        }

        #endregion

        /// <summary>
        /// Obtém list com todos os dados necessários da aba Manutencao/Servicos/IntegracaoVWSaga2.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/ObterIntegracaoVWSaga2/{empresa}/{revenda}/{nroOS}")]
        public ActionResult<List<AutoServiceVWModel>> ObterIntegracaoVWSaga2(int empresa, int revenda, int nroOS)
        {
            // Returns a list of AutoServiceVWModel, not IntegracaoVWSaga2Model, even though the
            // tab name matches IntegracaoVWSaga2 above; it is served by ofiOrdemServicoModulo
            // instead of ilsLogModulo.
            return Ok(ofiOrdemServicoModulo.ObterIntegracaoVWSaga2(empresa, revenda, nroOS));
        }

        /// <summary>
        /// Variant of IntegracaoVWElsaProReserveEtka above that goes through ofiOrdemServicoModulo;
        /// its route segment repeats the model type name.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/IntegracaoVWElsaProReserveEtkaModel/{empresa}/{revenda}/{nroOS}/{contato}")]
        public ActionResult<List<IntegracaoVWElsaProReserveEtkaModel>> ObterIntegracaoVWElsaProReserveEtka(int empresa, int revenda, int nroOS, int contato)
        {
            // Forwards the same four keys, lower-cased in the route.
            return Ok(ofiOrdemServicoModulo.ObterIntegracaoVWElsaProReserveEtka(empresa, revenda, nroOS, contato));
        }

        /// <summary>
        /// Only empresa, revenda, codigoOrigem and dtaEmissao are route segments; tipoServicoOs,
        /// nroOs and contato bind from the query string, and the last two may be absent and then
        /// arrive as null.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/Manutencao/AbreElsaPro/{empresa}/{revenda}/{codigoOrigem}/{dtaEmissao}")]
        public ActionResult<string> AbreElsaPro(int empresa, int revenda,int codigoOrigem, DateTime dtaEmissao, string tipoServicoOs, int? nroOs = null, long? contato = null)
        {
            // Returns whatever string the module produces for opening the external screen; nothing
            // is transformed here.
            return Ok(ofiOrdemServicoModulo.AbreElsaPro(empresa, revenda, codigoOrigem, dtaEmissao, tipoServicoOs, nroOs, contato));
           
        }

        /// <summary>
        /// Seleciona Departamentos
        /// </summary>

        [HttpPostBeltaro("SelRegistroDepartamentos", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroDepartamentos(GerDepartamentoModuloSelRegistro model, bool? multiplaEscolhaDefault = true)
            => Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, 3, multiplaEscolhaDefault));

        /// <summary>
        /// Obtém list com todos os dados necessários do combobox completo da aba DadosGerais.
        /// </summary>
        [HttpGetBeltaro("SelRegistroDepartamentos/{Empresa}/{Revenda}", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroDepartamentos(int Empresa, int Revenda, bool? multiplaEscolhaDefault = true)
            => Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(new GerDepartamentoModuloSelRegistro() { Empresa = Empresa, Revenda = Revenda }, 3, multiplaEscolhaDefault));

        /// <summary>
        /// Same department lookup as SelRegistroDepartamentos, with a fixed code of 14 and a null
        /// multiple-choice flag; the fixed code is the only thing that tells this endpoint apart
        /// from its siblings.
        /// </summary>
        [HttpGetBeltaro("SelRegistroDepartamentoOutrasRevendas/{empresa}/{revenda}", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroDepartamentoOutrasRevendas(int empresa, int revenda)
            => Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(new GerDepartamentoModuloSelRegistro() { Empresa = empresa, Revenda = revenda }, 14, null));

        /// <summary>
        /// Identical to SelRegistroDepartamentoOutrasRevendas except for the fixed code 15.
        /// </summary>
        [HttpGetBeltaro("SelRegistroDepartamentoEstaRevenda/{empresa}/{revenda}", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroDepartamentoEstaRevenda(int empresa, int revenda)
            => Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(new GerDepartamentoModuloSelRegistro() { Empresa = empresa, Revenda = revenda }, 15, null));

        #region Imprimir OS
        
        #region Imprimir OS Beltaro AutoIntegrador
        /// <summary>
        /// GerarPDF
        /// </summary>
        [HttpPostBeltaro("/Oficina/OrdemServico/PDF", new int[] { 201, 412 })]
        public ActionResult<byte[]> GerarPDF(ImprimirOrdemServicoParametrosModel parametros)
        {
            // The false asks GeraImpressaoOS for the file form of the print; GerarPDFBase64 passes
            // true for the same parameters.
            RelatorioBeltaroAutoIntegradorResponseModel retorno = ofiOrdemServicoModulo.GeraImpressaoOS(parametros, false);
            
            // The content type follows retorno.Zip. When the module packed several outputs into a
            // zip, the response is application/zip, otherwise application/pdf; the file name comes
            // from the module either way.
            return new FileResponse(retorno.Arquivo, retorno.NomeArquivo,
                (retorno.Zip)
                    ? "application/zip"
                    : "application/pdf");
        }

        /// <summary>
        /// GerarItemPdfBase64
        /// </summary>
        [HttpPostBeltaro("/Oficina/OrdemServico/PDFBase64", new int[] { 201, 412 })]
        public ActionResult<string> GerarPDFBase64(ImprimirOrdemServicoParametrosModel parametros)
        {
            // The true second argument selects the Base64 variant of the same print generation.
            RelatorioBeltaroAutoIntegradorResponseModel retorno = ofiOrdemServicoModulo.GeraImpressaoOS(parametros, true);
            // Only the file bytes are encoded and returned. The Zip flag and file name from the
            // module are dropped, so the client gets a bare Base64 string.
            return Ok(Convert.ToBase64String(retorno.Arquivo));
        }

        #endregion
        #endregion

        /// <summary>
        /// Imprime o Relatório com todas as OSs em pdf
        /// </summary>
        [HttpPostBeltaro("ImprimirRelatorio", HttpStatusCode412)]
        public ActionResult<byte[]> ImprimirRelatorioOrdemServico(
            OfiOrdemServicoRequest parametros)
        {
            // The file name carries a server-local timestamp formatted as -yyyyMMdd-HHmmss, so
            // each download gets a distinct name down to the second.
            return new FileResponse(ofiOrdemServicoModulo.GeraRelatorio(parametros), $"RelacaoOrdemServicos{DateTime.Now:-yyyyMMdd-HHmmss}.pdf", "application/pdf");
        }

        /// <summary>
        /// RetornaQuestionarios
        /// </summary>
        /// 
        [HttpGetBeltaro("RetornaQuestionariosOutrasInformacoes/{empresa}/{revenda}/{nroOs}/{contato}", HttpStatusCode412)]
        public ActionResult<List<Questionarios>> RetornaQuestionarios(int empresa, int revenda, int nroOs, int contato)
        {
            // Returns the questionnaires for the "other information" tab of one OS and contact.
            return Ok(ofiOrdemServicoModulo.RetornaQuestionarios(empresa, revenda, nroOs, contato));
        }

        /// <summary>
        /// PerguntaSimNaoXentryOS
        /// </summary>
        /// 
        [HttpGetBeltaro("PerguntaSimNaoXentryOS/{empresa}/{revenda}/{usuario}/{nroOs}/{contato}", HttpStatusCode208, HttpStatusCode412)]
        public ActionResult<string> PerguntaSimNaoXentryOS(int empresa, int revenda, int usuario, int nroOs, long contato, string modelo, bool perguntaSimNao = false)
        {
            // modelo and perguntaSimNao bind from the query string; perguntaSimNao defaults to
            // false and is forwarded as is.
            return Ok(ofiOrdemServicoModulo.PerguntaSimNaoXentryOS(empresa, revenda, usuario, nroOs, contato, modelo, perguntaSimNao));
        }

        /// <summary>
        /// RetornaChecklist
        /// </summary>

        [HttpGetBeltaro("RetornaChecklistOutrasInformacoes/{empresa}/{revenda}/{contato}/{tipo}", HttpStatusCode412)]
        public ActionResult<List<CheckList>> RetornaCheckList(int empresa, int revenda, int contato, char tipo)
        {
            // tipo is a single character taken from the route and passed through untouched to pick
            // the checklist kind.
            return Ok(ofiOrdemServicoModulo.RetornaCheckList(empresa, revenda, contato, tipo));
        }

        /// <summary>
        /// PreCarregamentoManutencao
        /// </summary>

        [HttpPostBeltaro("PreCarregamentoManutencao", HttpStatusCode412)]
        public ActionResult<CarregarManutencao> CarregarManutencao(TelaManutencaoRequest request)
        {
            // Preloads the maintenance screen; a fresh part-selection module is passed in for the
            // module to use.
            return Ok(ofiOrdemServicoModulo.CarregarManutencao(request, new MelveLin.Pecas.Modulos.SelPecaPaiSelectionModulo()));
        }

        /// <summary>
        /// GrupoDadosVeiculos
        /// </summary>
        /// 
        [HttpPostBeltaro("GrupoDadosVeiculos", HttpStatusCode412)]
        public ActionResult<MntOrdemServicoDadosVeiculo> MntOrdemServicoDadosVeiculos(TelaManutencaoRequest request)
        {
            // Returns the vehicle data group of the maintenance screen for the posted request.
            return Ok(ofiOrdemServicoModulo.MntOrdemServicoDadosVeiculos(request));
        }

        /// <summary>
        /// MntOrdemServicoDadosGerais
        /// </summary>
        /// 
        [HttpPostBeltaro("AbaDadosGerais", HttpStatusCode412)]
        public ActionResult<MntOrdemServicoDadosGerais> MntOrdemServicoDadosGerais(MntDadosGeraisRequest request)
        {
            // Returns the general-data tab; it takes its own request type, unlike the vehicle
            // group.
            return Ok(ofiOrdemServicoModulo.MntOrdemServicoDadosGerais(request));
        }

        /// <summary>
        /// Retorna Registro da Lista de Categoria da Ordem de Serviço
        /// </summary>
        [HttpPostBeltaro("SelRegistroListaCategoriaOS", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelRegistroListaCategoriaOS(SelRegistroOfiListaCategoriaOS pFiltro)
        {
            // List-style category lookup, distinct from the single-record SelRegistroCategoriaOS
            // above, and served by ofiOrdemServicoModulo without a local try/catch.
            return Ok(ofiOrdemServicoModulo.SelRegistroListaCategoriaOS(pFiltro));
        }


        /// <summary>
        /// ReprocessaFechamentoOS
        /// </summary>
        [HttpGetBeltaro("BotaoReprocessaFechamentoOS/{empresa}/{revenda}/{nroOs}/{marca}", HttpStatusCode412)]
        public ActionResult<string> ReprocessaFechamentoOS(int empresa, int revenda, int nroOs, string marca,bool perguntaSimNao = false)
        {
            // marca comes from the route and perguntaSimNao from the query string; the module's
            // returned message is sent back as the response text.
            return Ok(ofiOrdemServicoModulo.ReprocessaFechamentoOS(empresa, revenda, nroOs,marca, perguntaSimNao));
        }


        /// <summary>
        /// ReprocessaTipoServicoOS
        /// </summary>
        [HttpGetBeltaro("BotaoReprocessarTipoServico/{empresa}/{revenda}/{nroOs}", HttpStatusCode412)]
        public ActionResult<string> ReprocessaTipoServicoOS(int empresa, int revenda, int nroOs)
        {
            // Reprocesses the service type of the OS and returns the module's message.
            return Ok(ofiOrdemServicoModulo.ReprocessaTipoServicoOS(empresa, revenda, nroOs));
        }

        /// <summary>
        /// EmitirNFSaida
        /// </summary>
        [HttpPostBeltaro("EmitirNFSaida/{usuario}", HttpStatusCode412)]
        public ActionResult<string> EmitirNFSaida(RetornaDataSet request,int usuario, bool foiNao = false, bool perguntaSimNao = false)
        {
            // usuario comes from the route while the data set is posted in the body; foiNao and
            // perguntaSimNao default to false.
            return Ok(ofiOrdemServicoModulo.EmitirNFSaida(request, usuario, foiNao, perguntaSimNao));
        }

        /// <summary>
        /// RelatorioVisita
        /// </summary>
        [HttpGetBeltaro("RelatorioVisita/{empresa}/{revenda}/{nroOs}")]
        public ActionResult<List<OfiRelatorioVisitaModel>> ObterOrdemServicoManutencaoRelatorioVisita(int empresa, int revenda, int nroOs)
        {
            // Duplicate of RelatorioVisita in data terms, but served by ofiOrdemServicoModulo.
            return Ok(ofiOrdemServicoModulo.ObterOrdemServicoManutencaoRelatorioVisita(empresa, revenda, nroOs));
        }

        /// <summary>
        /// ObterReimpressoesOS
        /// </summary>
        [HttpGetBeltaro("ObterReimpressoesOS/{empresa}/{revenda}/{nroOs}")]
        public ActionResult<List<ReimpressoesOSModel>> ObterReimpressoesOS(int empresa, int revenda, int nroOs)
        {
            // Reprint list served by ofiOrdemServicoModulo, while ReimpressoesOS uses
            // ofiImpressoesOsModulo.
            return Ok(ofiOrdemServicoModulo.ObterReimpressoesOS(empresa, revenda, nroOs));
        }
        /// <summary>
        /// IncluirVendedorAgregado
        /// </summary>

        [HttpPostBeltaro("IncluirVendedorAgregado/", HttpStatusCode412)]
        public ActionResult<string> IncluirVendedorAgregado(IncluirVendedorRequest request)
        {
            // The module returns nothing, so a fixed success message follows; errors must come as
            // exceptions.
            ofiOrdemServicoModulo.IncluirVendedorAgregado(request);
            return Ok("Vendedor incluído com sucesso.");
        }

        /// <summary>
        /// ExcluiVendedorAgregado
        /// </summary>

        [HttpPostBeltaro("ExcluiVendedorAgregado/", HttpStatusCode412)]
        public ActionResult<string> ExcluiVendedorAgregado(IncluirVendedorRequest request, bool perguntaSimNao = false)
        {
            // Takes the same request type as IncluirVendedorAgregado plus the perguntaSimNao flag,
            // defaulting to false.
            ofiOrdemServicoModulo.ExcluiVendedorAgregado(request, perguntaSimNao);
            return Ok("Vendedor excluído com sucesso.");
        }

        /// <summary>
        /// SalvarVendedores
        /// </summary>

        [HttpPostBeltaro("SalvarVendedores/", HttpStatusCode412)]
        public ActionResult<string> SalvarVendedores(RetornaDataSet request, int? departamento, long? vendedor)
        {
            // departamento and vendedor are optional query values and may reach AlteraVendedor as
            // null.
            return Ok(ofiOrdemServicoModulo.AlteraVendedor(request, departamento, vendedor));
        }

        /// <summary>
        ///SelDepartamentoOutrasInformacoes
        /// </summary>

        [HttpPostBeltaro("SelRegistroDepartamentoOutrasInformacoes", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelDepartamentoOutrasInformacoes(SelDepartamentoOutrasInformacoesRequest pFiltro)
        {
            // Department lookup scoped to the "other information" tab.
            return Ok(ofiOrdemServicoModulo.SelDepartamentoOutrasInformacoes(pFiltro));
        }

        /// <summary>
        /// SelVendedorOutrasInformacoes
        /// </summary>

        [HttpPostBeltaro("SelRegistroVendedorOutrasInformacoes", HttpStatusCode412)]
        public ActionResult<SelRegistro> SelVendedorOutrasInformacoes(SelVendedorOutrasInformacoesRequest pFiltro)
        {
            // Seller lookup scoped to the "other information" tab.
            return Ok(ofiOrdemServicoModulo.SelVendedorOutrasInformacoes(pFiltro));
        }

        /// <summary>
        /// RetornaVendedoresAgregados
        /// </summary>

        [HttpGetBeltaro("RetornaVendedoresAgregados", HttpStatusCode412)]
        public ActionResult<List<RetornaNomesVendedores>> RetornaVendedoresAgregados(int empresa, int revenda, long contato)
        {
            // The route has no segments, so empresa, revenda and contato all come from the query
            // string.
            return Ok(ofiOrdemServicoModulo.RetornaVendedoresAgregados(empresa, revenda, contato));
        }

        /// <summary>
        /// Cancela uma ordem de serviço
        /// </summary>
        [HttpPostBeltaro("CancelarOrdemServico", HttpStatusCode208, HttpStatusCode412)]
        public ActionResult<string> CancelarOrdemServico(CancelarOrdemServicoRequest request)
        {
            // The null and true are fixed options. Each call builds new instances of the five
            // collaborating modules and passes them in, so the cancellation works with its own
            // module objects rather than the controller's fields.
            return Ok(ofiOrdemServicoModulo.CancelarOrdemServico(request, null, true,
                new MelveLin.CRM.Modulo.CacContatoModulo(),
                new MelveLin.Fabrica.Scania.Modulos.ScaDadosGarantiaModulo(),
                new MelveLin.Pecas.Modulos.PecParametrosDMSModulo(),
                new MelveLin.Application.Oficina.Modulo.OrdemServicoModulo(),
                new MelveLin.Application.Pecas.Modulo.ConfiguraRomaneioModulo()));
        }

        /// <summary>
        /// Retorna a lista de Ordem de Servico Iapo Resumo
        /// </summary>
        [HttpPostBeltaro("ListaRegistrosOfiOrdemServicoIapoResumo")]
        public ActionResult<OfiOrdemServicoIapoResumoModel> ObterListaRegistrosOfiOrdemServicoIapoResumo(OfiOrdemServicoIapoResumoRequest request)
        {
            // Returns the resumo model built from the posted filter.
            return Ok(ofiOrdemServicoModulo.ObterListaRegistrosOfiOrdemServicoIapoResumo(request));
        }

        /// <summary>
        /// Gera impressão do relatorio checklist OS
        /// </summary>        
        [HttpGetBeltaro("RelatorioCheckListOs/{Empresa}/{Revenda}/{Contato}/{Tipo}", HttpStatusCode412)]
        public ActionResult<byte[]> RelatorioCheckListOs(int Empresa, int Revenda, int Contato, char Tipo)
        {
            // The PDF bytes come straight from the checklist report module; the download name has
            // no .pdf extension.
            return new FileResponse(relatorioCheckListOsModulo.GeraRelatorio(Empresa, Revenda, Contato, Tipo), "RelatorioCheckListOrdemServico", "application/pdf");
        }

        /// <summary>
        /// AbreOSInterna
        /// </summary>
        [HttpPostBeltaro("ReabreOSInterna/{empresa}/{revenda}/{nroOs}/{usuario}/{contato}", HttpStatusCode208, HttpStatusCode412)]
        public void AbreOSInterna(int empresa, int revenda, int nroOs, int usuario, int contato, bool perguntaSimNao = false)
        {
            // Returns void, so the response carries no body; an outcome reaches the client only
            // through the module throwing.
            ordemServicoModulo.AbreOSInterna(empresa, revenda, nroOs, usuario, contato, perguntaSimNao);
        }


        /// <summary>
        /// ExcluirOS
        /// </summary>
        [HttpPostBeltaro("ExcluirOS", HttpStatusCode208, HttpStatusCode412)]
        public ActionResult<RespostaLCTO> ExcluirOS(OfiOrdemServicoExclusaoModel request)
        {
            // Uses the application-layer module, which returns a RespostaLCTO describing the
            // result of the deletion.
            return Ok(ordemServicoModulo.ExcluirOS(request));
        }

        /// <summary>
        /// FecharOs
        /// </summary>
        [HttpPostBeltaro("FecharOs", HttpStatusCode208, HttpStatusCode412)]
        public ActionResult<FecharOsResult> FecharOs(FecharOsRequest request)
        {
            // Closing goes through ordemServicoModulo. ValidaEncerramentoOs further down serves as
            // its first validation step.
            return Ok(ordemServicoModulo.FecharOs(request));
        }

        /// <summary>
        /// ValidaSalvaOs
        /// </summary>
        [HttpPostBeltaro("ValidaSalvaOs")]
        public ActionResult<ValidaSalvaOsResult> ValidaSalvaOs(ValidaSalvaOsRequest request)
        {
            // Validation-only counterpart of SalvaOs; it returns a ValidaSalvaOsResult for the
            // client to act on before saving.
            return Ok(ordemServicoModulo.ValidaSalvaOs(request));
        }

        /// <summary>
        /// SalvaOs
        /// </summary>
        [HttpPostBeltaro("SalvaOs", HttpStatusCode208, HttpStatusCode412)]
        public ActionResult<SalvaOsResult> SalvaOs(SalvaOsRequest request)
        {
            // Performs the save and returns SalvaOsResult.
            return Ok(ordemServicoModulo.SalvaOs(request));
        }

        /// <summary>
        /// Seleciona o Registro de GerMotivoBotaoSalvar
        /// </summary> 
        [HttpPost("SelRegistroGerMotivoBotaoSalvar"), ProducesResponseType(200, Type = typeof(SelRegistro)),
         ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerMotivoBotaoSalvar(MelveLin.DTO.Requests.Geral.SelRegistroGerMotivoRequest filtro)
        {
            try
            {
                // Overwrites whatever motive type the client posted with the fixed value H, so
                // this endpoint always lists that one type.
                filtro.TipoMotivo = "H";
                // Also forced off regardless of the request, so the lookup is not restricted to
                // active motives.
                filtro.BuscaApenasMotivosAtivos = false;

                // Query runs only after both overrides above have been applied to the filter.
                return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro,true));
            }
            catch (Exception ex)
            {
                // Same exception-to-status mapping used by the other guarded actions, with 500 as
                // the fallback.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }


        /// <summary>
        /// outras|GeraRelatorioValorizacao
        /// </summary>        
        [HttpPostBeltaro("/Oficina/OrdemServico/ImprimeValorizacaoOS", new int[] { 201, 412 })]
        public ActionResult<byte[]> ImprimeValorizacao(ImprimirValorizacaoOsModel parametros)
        {
            // A new ProcessaFechamentoOsModulo is supplied to the report generation for each call.
            var relatorioValorizacao=ofiOrdemServicoModulo.GeraImpressaoValorizacaoOs(parametros, new MelveLin.Application.Oficina.Modulo.ProcessaFechamentoOsModulo());

            // Always served as application/pdf, with the file name chosen by the module.
            return new FileResponse(relatorioValorizacao.Arquivo, relatorioValorizacao.NomeArquivo,"application/pdf");
        }

        /// <summary>
        /// FechamentoOS | Inicializar Tela Valorizacao OS
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/InicializarTelaValorizacaoOS/{Empresa}/{Revenda}/{NroOs}", HttpStatusCode412)]
        public ActionResult<IniciarTelaValorizacaoOSModel> InicializarTelaValorizacaoOS(int Empresa, int Revenda, int NroOs)
        {
            // Loads the initial state of the valuation screen for one OS.
            return Ok(ofiOrdemServicoModulo.InicializarTelaValorizacaoOS(Empresa, Revenda, NroOs));
        }

        #region XEntry

        /// <summary>
        /// Botão Uprev Controle | AlteraControleXentry
        /// </summary>
        [HttpPostBeltaro("AlteraControleXentry/{empresa}/{revenda}/{tipoJob}", HttpStatusCode412)]
        public ActionResult<string> AlteraControleXentry(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento, int? nroOs)
        {
            // Contato, nroOrcamento and nroOs are optional query values, so any of them can be
            // null. The module returns nothing, so a fixed message confirms the change.
            rennotiaModuloXEntry.AlteraControleXentry(empresa, revenda, tipoJob, contato,nroOrcamento,nroOs);
            return Ok("Controle Alterado com sucesso.");
        }

        /// <summary>
        /// AtualizaGradeXentry
        /// </summary>

        [HttpPostBeltaro("AtualizaGradeXentry")]
        public ActionResult<DTO.Models.Fabrica.RENNOTIA.RetornoXEntry> AtualizaGradeXentry(MelveLin.DTO.Models.Fabrica.RENNOTIA.ReenviaXEntryRequestBase request)
        {
            // The request object is unpacked into its six fields here instead of being passed
            // whole.
            return Ok(moduloXentry.AtualizaGradeXentry(request.Empresa, request.Revenda, request.TipoJob, request.Contato, request.NroOrcamento, request.NroOs));
        }

        /// <summary>
        /// PortalXEntry
        /// </summary>
        [HttpGetBeltaro("PortalXEntry/{empresa}/{revenda}/{tipoJob}")]
        public ActionResult<string> PortalXEntry(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento, int? nroOs)
        {
            // Same six keys as AtualizaGradeXentry, but three of them come from the query string
            // and may be null.
            return Ok(moduloXentry.PortalXEntry(empresa, revenda, tipoJob, contato, nroOrcamento, nroOs));
        }

        /// <summary>
        /// EnviaXEntry
        /// </summary>

        [HttpPostBeltaro("EnviaXEntry")]
        public ActionResult<MelveLin.DTO.Models.Fabrica.RENNOTIA.RetornoXEntry> EnviaXEntry(
            MelveLin.DTO.Models.Fabrica.RENNOTIA.ReenviaXEntryRequest request)
        {
            // Takes the request type without the Base suffix, which is also used by ReenviaXEntry.
            return Ok(rennotiaModuloXEntry.EnviaXEntry(request));
        }

        /// <summary>
        /// Same request and return types as EnviaXEntry, routed to the module's resend path.
        /// </summary>
        [HttpPostBeltaro("ReenviaXEntry")]
        public ActionResult<MelveLin.DTO.Models.Fabrica.RENNOTIA.RetornoXEntry> ReenviaXEntry(
           MelveLin.DTO.Models.Fabrica.RENNOTIA.ReenviaXEntryRequest request)
        {
            // The module's RetornoXEntry is returned unchanged.
            return Ok(rennotiaModuloXEntry.ReenviaXEntry(request));
        }
        #endregion

        /// <summary>
        /// Gera impressão da relatorio controle servicos
        /// </summary>
        [HttpPostBeltaro("RelatorioControleServicoOap", HttpStatusCode412)]
        public ActionResult<byte[]> RelatorioControleServicoOap(ControleServicoOapRequest request)
            => new FileResponse(relatorioControleServicoOapModulo.GeraRelatorio(request), "RelatorioControleServicoOap", "application/pdf");

        /// <summary>
        /// Seleciona o Registro de Mecanico
        /// </summary>
        [HttpPostBeltaro("SelRegistroMecanico")]
        public ActionResult<SelRegistro> SelRegistroMecanico(OfiMecanicoModulo pFiltro)
        {
            // The literal Mecanico is a fixed second argument to the name lookup; the posted
            // filter is bound straight into a module type.
            return Ok(ofiMecanicoModulo.SelOfiNomeMecanico(pFiltro, "Mecanico"));
        }

        
        /// <summary>
        /// Obtem Dados de Ordem de Serviço
        /// </summary>
        [HttpGetBeltaro("ObterDadosClientePorOs/{Empresa}/{Revenda}/{NroOS}")]
        public ActionResult<OfiOrdemServicoDadosClientePorOs> ObterDadosClientePorOs(int Empresa, int Revenda, int NroOS)
        {
            // Returns the client data linked to one OS.
            return Ok(ofiOrdemServicoModulo.ObterDadosClientePorOs(Empresa, Revenda, NroOS));
        }


        /// <summary>
        /// Obtém list com todos os dados necessários para os grids.
        /// </summary>
        [HttpGetBeltaro("ObterListaPecasDisponiveisPorOs/{Empresa}/{Revenda}/{NroOS}/{Situacao}")]
        public ActionResult<List<OfiPecaDisponivelPorOs>> ObterListaPecasDisponiveisPorOs(int Empresa, int Revenda, int NroOS, char Situacao)
        {
            // Situacao is a single route character that filters which parts are listed for the OS.
            return Ok(ofiPecaOSModulo.ObterListaPecasDisponiveisPorOs(Empresa, Revenda, NroOS, Situacao));
        }

        /// <summary>
        /// Aloca ou devolve as peças selecionadas da OS
        /// </summary>
        [HttpPostBeltaro("AlocarDevolverPecasPorOs", HttpStatusCode412)]
        public ActionResult<string> AlocarDevolverPecasPorOs(AlocarDevolverPecasPorOsRequest request)
        {
            // Unlike the other actions, this one builds every collaborating module with the
            // injected dbContext. The allocation, romaneio, stock and request work therefore all
            // run against that one context instance.
            return Ok(new OfiPecaSolicitadaModulo(dbContext).AlocarDevolverPecasPorOs(request,
                new MelveLin.Application.Pecas.Modulo.ConfiguraRomaneioModulo(dbContext),
                new MelveLin.Pecas.Modulos.PecRomaneioModulo(dbContext),
                new MelveLin.Pecas.Modulos.PecItemRevendaModulo(dbContext),
                new MelveLin.Application.Oficina.Modulo.OrdemServicoModulo(dbContext),
                new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo(dbContext)));
        }

        /// <summary>
        /// Seleciona ou desseleciona uma peca para alocar ou devolver
        /// </summary>
        [HttpPostBeltaro("AlocarDevolverPecasPorOsSelecionar", HttpStatusCode412)]
        public void AlocarDevolverPecasPorOsSelecionar(AlocarDevolverPecasPorOsSelecionarRemoverRequest request)
        {
            // Only updates the selection state of one part in the allocation grid; the allocation
            // is committed later by AlocarDevolverPecasPorOs.
            ofiPecaSolicitadaModulo.AlocarDevolverPecasPorOsSelecionar(request);
        }

        /// <summary>
        /// Remove uma peca do grid de alocar ou devolver
        /// </summary>
        [HttpPostBeltaro("AlocarDevolverPecasPorOsRemover", HttpStatusCode412)]
        public void AlocarDevolverPecasPorOsRemover(AlocarDevolverPecasPorOsSelecionarRemoverRequest request)
        {
            // Same request type as the select step; it removes the part from the grid, and it
            // returns no body.
            ofiPecaSolicitadaModulo.AlocarDevolverPecasPorOsRemover(request);
        }

        /// <summary>
        /// Atualiza numerp da Checkin na OS
        /// </summary>
        [HttpPostBeltaro("AtualizaNroCheckin", HttpStatusCode412)]
        public ActionResult<bool> AtualizaNroCheckin(AtualizaCheckinRequest pRequest)
        {
            // The module reports through a bool whether the check-in number was updated.
            return Ok(ofiOrdemServicoModulo.AtualizaNroCheckin(pRequest));
        }

        /// <summary>
        /// Pesquisa Modelos com OS
        /// </summary>
        [HttpPostBeltaro("PesquisaVeiculosComOS", HttpStatusCode412)]
        public ActionResult<List<VeiculosComOsModelModel>> PesquisaVeiculosComOS(ObterVeiculosComOsRequest pRequest)
        {
            // Returns the vehicles that have service orders, matching the posted search.
            return Ok(ofiOrdemServicoModulo.PesquisaVeiculosComOS(pRequest));
        }

        /// <summary>
        /// Listar documentos enviados pelo checkin WK do veiculo da OS
        /// </summary>
        [HttpGetBeltaro("BtnCheckInClick/Listar/{Empresa}/{Revenda}/{Contato}", HttpStatusCode412)]
        public ActionResult<List<VincularDocumentosListaResponse>> BtnCheckInClickListar(int Empresa, int Revenda, long Contato, int? NroOs)
        {
            // NroOs is an optional query value; when absent it reaches the module as null and only
            // empresa, revenda and Contato define the lookup.
            return Ok(ordemServicoModulo.BtnCheckInClickListar(Empresa, Revenda, Contato, NroOs));
        }

        /// <summary>
        /// Download de arquivo(PDF) do documento enviado pelo checkin WK do veiculo da OS
        /// </summary>
        [HttpPostBeltaro("BtnCheckInClick/Download", HttpStatusCode412)]
        public ActionResult<byte[]> BtnCheckInClickDownload(CheckInArquivoDownloadRequest request)
        {
            // The bytes, file name and content type all come from the same client-supplied
            // CaminhoCompleto path. Path.GetFileName supplies the download name, and
            // MimeTypes.GetMimeType picks the type from the file extension.
            return new FileResponse(ordemServicoModulo.BtnCheckInClickDownload(request.CaminhoCompleto), Path.GetFileName(request.CaminhoCompleto), MimeTypes.GetMimeType(Path.GetExtension(request.CaminhoCompleto)));
        }


        /// <summary>
        /// Obtem a lista de funções da ordem de serviço
        /// </summary>
        [HttpGetBeltaro("FuncoesOrdemServico")]
        public ActionResult<List<FuncaoSimplificadaModel>> FuncoesOrdemServico()
        {
            // A general function module is created per call; the variable name pFiltro does not
            // hold a filter.
            GerFuncaoModulo pFiltro = new GerFuncaoModulo();
            // The OS function list is fixed in code as this list of ids. Adding or removing a
            // function from the grid means editing this literal.
            return Ok(pFiltro.MostraGrigFuncoes(new List<int>() { 2,4,7,8,9,10,11,12,33,34,39,54,76,89,90,94,97,170,194,195,227,316,324,325,365,382,399,400,401,419,430,431,432,433,434,435,436,437,438,439,440,443,444,445,446,450,452,466,556,557,671,675,706 }));
        }
 

        /// <summary>
        /// Retorna os itens do check list
        /// </summary>
        [AcceptVerbs("GET"),
         Route("MostraCheckListOs/{Empresa}/{Revenda}/{Contato}/{Tipo}"),
         ProducesResponseType(200, Type = typeof(TelaCheklList)),
         ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel)),
         ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TelaCheklList> MostraOfiChkVeiculo(int Empresa, int Revenda, long Contato, char Tipo)
        {
            try
            {
                // A new checklist item module is created per call, inside the try so construction
                // failures are also mapped.
                MelveLin.Oficina.Modulo.OfiCheckVeiculoItemModulo pFiltro = new OfiCheckVeiculoItemModulo();
                // Contato is a long here while RelatorioCheckListOs binds it as int. Tipo selects
                // the checklist kind as a single character.
                return Ok(pFiltro.MostraOfiChkVeiculo(Empresa, Revenda, Contato, Tipo));
            }
            catch (Exception ex)
            {
                // Errors are turned into a status code by the shared exception mapper.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // A missing status code on the mapped result becomes 500.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Atualizar lista de check list da OS
        /// </summary>
        [AcceptVerbs("POST"),
         Route("AtualizarOfiChkVeiculo/"),
         ProducesResponseType(200, Type = typeof(string)),
         ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string)),
         ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarOfiChkVeiculo(AtualizaListaCheckListRequest request)
        {
            try
            {
                // Another per-call item module; the update runs on the next line and only then
                // does the success text follow.
                MelveLin.Oficina.Modulo.OfiCheckVeiculoItemModulo pFiltro = new OfiCheckVeiculoItemModulo();
                // No return value; any failure must arrive as an exception, which the catch below
                // converts.
                pFiltro.AtualizarOfiChkVeiculo(request);
                return Ok("Check List incluído com sucesso.");
            }
            catch (Exception ex)
            {
                // Any failure from the update is mapped to a status and body here.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // A missing status code on the mapped result becomes 500, so the success text is
                // sent only when the update throws nothing.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Atualiza Motivo e Ação na aba Peça da telA de OAP-RENNOTIA.
        /// </summary>
        [HttpPostBeltaro("AtualizarMotivoAcaoPecIndisponibilidadeOapRennotia", HttpStatusCode412)]
        public ActionResult<string> AtualizarMotivoAcaoPecIndisponibilidadeOapRennotia(AtualizaMotivoAcaoOapModel request)
        {
            // A new parts-unavailability module is created per call.
            MelveLin.Pecas.Modulos.PecIndisponibilidadeModulo pecIndisponibilidadeModulo = new MelveLin.Pecas.Modulos.PecIndisponibilidadeModulo();
            // Updates the motive and action on the parts tab and returns the module's string
            // result.
            return Ok(pecIndisponibilidadeModulo.AtualizarMotivoAcaoPecIndisponibilidadeOapRennotia(request));
        }

        /// <summary>
        /// Listar as informações necessárias paara realizar o rateio entre os serviços e os CDTs
        /// </summary>
        [HttpGetBeltaro("ObterServicosOsCDT/{Empresa}/{Revenda}/{NroOS}", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<List<OfiServicoOsCdtModel>> ObterServicosOsCDT(int empresa, int revenda, int nroOs)
        {
            // The route segments are capitalised while the parameters are lower case; model
            // binding matches them without regard to case.
            return Ok(new OfiServicoOSModulo().ObterServicosOsCDT(empresa, revenda, nroOs));
        }

        /// <summary>
        /// Calcula os rateios para serem exibidos conforme for editando
        /// </summary>
        [HttpPostBeltaro("CalculaRateioServicosOs", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<List<OfiServicoOsCdtModel>> CalculataRateioServicosOs(CalculaRateioOfiServicoRequestModel request)
        {
            // Calculation only. It returns the recomputed apportionment list for display and is
            // called repeatedly while the user edits; nothing is saved until SalvaRateioServicoOs.
            return Ok(new OfiServicoOSModulo().CalculaRateioServicosOs(request));
        }

        /// <summary>
        /// Salva as informações do Rateio dos CDTs entre os serviços da OS
        /// </summary>
        [HttpPostBeltaro("SalvaRateioServicoOs", HttpStatusCode412, HttpStatusCode503)]
        public ActionResult<string> SalvaRateioServicoOs(CalculaRateioOfiServicoRequestModel request)
        {
            // Posts the same request type as the calculation and persists the apportionment.
            return Ok(new OfiServicoOSModulo().SalvaRateioServicoOs(request));
        }

        /// <summary>
        /// Realiza a primeira validação do botão de fechar OS de acordo com o controle de encerramento
        /// </summary>
        [HttpPostBeltaro("ValidaEncerramentoOs",HttpStatusCode412,HttpStatusCode208)]
        public ActionResult<VerificaEncerramentoOsResult> ValidaEncerramentoOs(VerificaEncerramentoOsRequest request)
        {
            // First check before FecharOs, run through ordemServicoModulo, which returns a
            // VerificaEncerramentoOsResult.
            return Ok(ordemServicoModulo.VerificaEncerramentoOs(request));
        }
        /// <summary>
        /// revalidar peças de selecionar peça na tela de manutenção
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ValidarSelecionarPecas", HttpStatusCode412)]
        public ActionResult<string> ValidarSelecionarPecas(ParamSelecionaPecasModel request)
        {
            // Revalidates the parts selected on the maintenance screen and returns the module's
            // message.
            return Ok(ofiOrdemServicoModulo.ValidarSelecionarPecas(request));
        }

        /// <summary>
        /// revalidar peças de remover peça na tela de manutenção
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ValidarRemoverPecas", HttpStatusCode412)]
        public ActionResult<string> ValidarRemoverPecas(ParamSelecionaPecasModel request)
        {
            // Counterpart of ValidarSelecionarPecas for removal, taking the same request type.
            return Ok(ofiOrdemServicoModulo.ValidarRemoverPecas(request));
        }

        /// <summary>
        /// Inicializandoa tela de Requisição/Devolução de peças OS
        /// </summary>
        [HttpGetBeltaro("InicializaTelaReqDev/{Empresa}/{Revenda}/{Usuario}")]
        public ActionResult<InicializaTelaReqDevResponse> InicializaTelaReqDev(int Empresa, int Revenda, int Usuario)
        {
            // Initial data for the parts request and return screen, scoped to the user passed in
            // the route.
            return Ok(ofiOrdemServicoModulo.InicializaTelaReqDev(Empresa, Revenda, Usuario));
        }


        /// <summary>
        /// Seleciona o Registro de Mecanico
        /// </summary>
        [HttpPostBeltaro("SelRegistroMecanicoFiltro")]
        public ActionResult<SelRegistro> SelRegistroMecanicoFiltro(OfiMecanicoModulo pFiltro)
        {
            // Same fixed Mecanico argument as SelRegistroMecanico, but this version goes through
            // ofiOrdemServicoModulo.
            return Ok(ofiOrdemServicoModulo.SelRegistroMecanicoFiltro(pFiltro, "Mecanico"));
        }

        /// <summary>
        /// Valida Quantidade Devolução da janela de peça
        /// </summary>
        [HttpPostBeltaro("ValidaQuantidadeDevolucao")]
        public ActionResult<SelRegistro> ValidaQuantidadeDevolucao(ParamQuantidadeDevolucaoModel request)
        {
            // The validation result is returned as a SelRegistro rather than a boolean or message.
            return Ok(ofiOrdemServicoModulo.ValidaQuantidadeDevolucao(request));
        }
        /// <summary>
        /// Seleciona o Registro de GerMotivoAusenciaMotorista
        /// </summary> 
        [HttpPostBeltaro("SelRegistroGerMotivoAusenciaMotorista")]
        public ActionResult<SelRegistro> SelRegistroGerMotivoAusenciaMotorista(MelveLin.DTO.Requests.Geral.SelRegistroGerMotivoRequest filtro)
        {
            // Fills in a default motive type only when the client sent none or an empty string; a
            // value the client did send is kept, unlike SelRegistroGerMotivoBotaoSalvar, which
            // always overwrites it.
            filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "Ç" : filtro.TipoMotivo;
            // Has no local try/catch, unlike SelRegistroGerMotivoBotaoSalvar, so module errors
            // propagate out of the action.
            return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro,true));
        }
       
    }
 }
