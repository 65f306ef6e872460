/*
 * Serves the dashboard's HTTP endpoints: lookup lists for filter controls, chart totals computed
 * from a posted filter, and drill-down detail lists picked by a route segment. Each action
 * forwards its bound route values or request body to DadosDashboardModulo, or to another module
 * for the family, seller and interest lists, and returns the result as 200. The shared module sits
 * in one readonly field, and no action depends on another having run first. Any exception from the
 * layers beneath is caught in the action and turned by ExceptionManager into a status code and
 * body, with 500 when it gives no code.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Fabrica.Selrozo.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    /// <summary>
    /// Every action route below is appended to this prefix, for example GET
    /// Fabrica/Selrozo/Dashboard/TipoOcorrencia. Because of ApiController, complex parameters bind
    /// from the JSON body. The framework also answers 400 by itself when binding or validation
    /// fails, before the action body and its try block run.
    /// </summary>
    [Route("Fabrica/Selrozo/Dashboard")]
    [ApiController]
    public class DashboardController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller. ASP.NET Core activates a controller per request by
        /// default, so each request gets its own module instance. The chart and detail actions use
        /// it, while the family, seller and interest lists build their own module objects inside
        /// the action.
        /// </summary>
        private readonly DadosDashboardModulo moduloDadosDashboard = new DadosDashboardModulo();

        /// <summary>
        /// Nothing is injected: every module is created directly with new, so the framework needs
        /// only this parameterless constructor.
        /// </summary>
        public DashboardController() { }

        /// <summary>
        /// The ProducesResponseType attributes here and on every action only describe responses for
        /// API metadata and change nothing at run time. In these actions, any code other than 200
        /// or the framework's 400 comes only from the catch block, through the status code
        /// ExceptionManager sets.
        /// </summary>
        [HttpGet]
        [Route("TipoOcorrencia")]
        [ProducesResponseType(200, Type = typeof(List<EscolhaResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<EscolhaResult>> ObterOcorrencia()
        {
            // The try covers only the module call. The JSON serialization of the value happens
            // after the action returns, so a failure while writing the response is not caught
            // here.
            try
            {
                return Ok(moduloDadosDashboard.ObterOcorrencia());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an ObjectResult. Only its StatusCode
                // and Value are reused, so any content types or formatters set on that result are
                // not copied into the response built on the next line.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500. An error result carrying 503 is sent as 503
                // with its body, while one with no code is sent as 500 with the same body. Every
                // action below repeats this catch unchanged.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Takes no route or body data and returns whatever list ObterTipoFicha builds, with no
        /// company or user filter applied in this action.
        /// </summary>
        [HttpGet]
        [Route("TipoFicha")]
        [ProducesResponseType(200, Type = typeof(List<EscolhaResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<EscolhaResult>> TipoFicha()
        {
            try
            {
                return Ok(moduloDadosDashboard.ObterTipoFicha());
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// No request data; the hour choices depend only on what ObterHorasSelecao produces on the
        /// server.
        /// </summary>
        [HttpGet]
        [Route("ObterHorasSelecao")]
        [ProducesResponseType(200, Type = typeof(List<EscolhaResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<EscolhaResult>> ObterHorasSelecao()
        {
            try
            {
                return Ok(moduloDadosDashboard.ObterHorasSelecao());
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Empresa comes from the route segment. The template has no int constraint, so a
        /// non-numeric segment still matches the route, and ApiController then answers 400 before
        /// the method body runs.
        /// </summary>
        [HttpGet]
        [Route("SelecionarFamilia/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiFamiliaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiFamiliaModel>> SelecionarFamilia(int Empresa)
        {
            try
            {
                // A fresh VeiFamiliaModulo for each call, not kept in a field, so nothing carries
                // over between requests.
                VeiFamiliaModulo modulo = new VeiFamiliaModulo();
                // The -1, the two true flags and the label string are fixed here and passed to
                // SelecionarFamilia unchanged; only Empresa varies with the request.
                return Ok(modulo.SelecionarFamilia(Empresa, -1, true, true, "TODAS FAMILIAS"));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// All three ids come from the route. Which sellers are returned depends on the status of
        /// Usuario, not only on Empresa and Revenda.
        /// </summary>
        [HttpGet]
        [Route("SelecionarVendedores/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(List<FatVendedorModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatVendedorModel>> SelecionarVendedores(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // The status is read by the Usuario route value, and the branch below depends on
                // it alone.
                string Status = GerUsuario.BuscaStatus(Usuario);
                List<FatVendedorModel> Lista = new List<FatVendedorModel>();

                // Exact, case-sensitive comparison: only "A" and "G" get the full seller list, and
                // any other value, including null or lower-case letters, takes the single-entry
                // branch. For example, status "G" with Empresa 1 and Revenda 2 returns everything
                // SelecionarVendedores gives for 1 and 2, while status "V" returns just that user.
                if (Status == "A" || Status == "G")
                {
                    FatVendedorModulo modulo = new FatVendedorModulo();                    
                    // AddRange copies the module's entries into Lista, so the response is always
                    // the list built in this method.
                    Lista.AddRange(modulo.SelecionarVendedores(Empresa, Revenda, true, "TODOS CONSULTORES"));

                }  else
                {
                    // The list gets one entry built from the user id and the name from BuscaNome,
                    // with disponibilidade set to an empty string. Empresa and Revenda are not
                    // used in this branch.
                    Lista.Add(new FatVendedorModel()
                    {
                        usuario = Usuario,
                        nome = GerUsuario.BuscaNome(Usuario),
                        disponibilidade = "",
                    });
                }

                // Both branches end here. Lista is never null, but it is empty if the module
                // returned no sellers.
                return Ok(Lista);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Interest choices for the filter control, served from the report layer rather than from
        /// DadosDashboardModulo.
        /// </summary>
        [HttpGet]
        [Route("SelecionarInteresses")]
        [ProducesResponseType(200, Type = typeof(List<AtendimentoAoClienteInteresseResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AtendimentoAoClienteInteresseResult>> SelecionarInteresses()
        {
            try
            {
                // The report object is built for each call, and ObterInteresses gets only the
                // fixed label string, with no company or user filter.
                AtendimentoAoClienteReport report = new AtendimentoAoClienteReport();
                return Ok(report.ObterInteresses("TODOS INTERESSES"));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// A POST so that the DadosDashboardRequest filter arrives as a JSON body. With
        /// ApiController, a missing or malformed body is answered with 400 before this code runs.
        /// </summary>
        [HttpPost]
        [Route("GraficoFluxo")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoard))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoard> GraficoFluxo(DadosDashboardRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoFluxo(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }

        }

        /// <summary>
        /// No input. The date returned is the one ObterDataCorrente computes on the server,
        /// independent of the client's clock.
        /// </summary>
        [HttpGet]
        [Route("ObterDataCorrente")]
        [ProducesResponseType(200, Type = typeof(DataCorrenteDashboard))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DataCorrenteDashboard> ObterDataCorrente()
        {
            try
            {
                return Ok(moduloDadosDashboard.ObterDataCorrente());
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Takes the same request type as GraficoFluxo, so one filter object from the client can be
        /// posted to both charts.
        /// </summary>
        [HttpPost]
        [Route("GraficoMidia")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoard))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoard> GraficoMidia(DadosDashboardRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoMidia(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Drill-down for the flow chart: Tipo and TipoVenda come from the URL, and the filters
        /// come from the body.
        /// </summary>
        [HttpPost]
        [Route("DetalhesFluxo/{Tipo}/{TipoVenda}")]
        [ProducesResponseType(200, Type = typeof(List<DetalhesDashboard>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DetalhesDashboard>> DetalhesFluxo(DadosDashboardRequest model, string Tipo, string TipoVenda)
        {
            try
            {
                // Tipo goes in the second argument and null in the third. DetalhesMidia calls the
                // same module method with those two slots swapped, so the argument position is
                // what separates the two drill-downs. For example, POST DetalhesFluxo/X/Y calls
                // DetalhesFluxo(model, "X", null, "Y").
                return Ok(moduloDadosDashboard.DetalhesFluxo(model, Tipo, null, TipoVenda));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Drill-down for the media chart. It takes the same inputs as DetalhesFluxo but has no
        /// module method of its own.
        /// </summary>
        [HttpPost]
        [Route("DetalhesMidia/{Tipo}/{TipoVenda}")]
        [ProducesResponseType(200, Type = typeof(List<DetalhesDashboard>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DetalhesDashboard>> DetalhesMidia(DadosDashboardRequest model, string Tipo, string TipoVenda)
        {
            try
            {
                // Tipo moves to the third argument and the second is null, so POST
                // DetalhesMidia/X/Y calls DetalhesFluxo(model, null, "X", "Y"). Keep this order in
                // step with DetalhesFluxo above.
                return Ok(moduloDadosDashboard.DetalhesFluxo(model, null, Tipo, TipoVenda));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }



        /// <summary>
        /// Month/year choices for the monthly plan selector; takes no input.
        /// </summary>
        [HttpGet]
        [Route("SelecaoMesAnoPlanoMensal")]
        [ProducesResponseType(200, Type = typeof(List<Utils.Model.ListaMesAnoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<Utils.Model.ListaMesAnoModel>> SelecaoMesAnoPlanoMensal()
        {
            try
            {
                // Built from DateTime.Now, the server's local clock at request time. The list
                // therefore moves when the month changes and can disagree with a client in another
                // time zone near a month boundary. The 11 and 3 go to ListaMesAno unchanged, while
                // SelecaoMesAnoValoresPraticados passes 11 and 0.
                return Ok(DateTime.Now.ListaMesAno(11, 3));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


       

        /// <summary>
        /// The body is a DashboardPlanoMensalRequest, the same type DetalhesPlanoMensal takes, so
        /// the chart and its drill-down can be posted the same filter.
        /// </summary>
        [HttpPost]
        [Route("GraficoPlanoMensal")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoardSimples))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoardSimples> GraficoPlanoMensal(DashboardPlanoMensalRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoDashboardPlanoMensal(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Drill-down for GraficoPlanoMensal: the same body plus the Tipo route segment, both
        /// passed straight to DetalhesPlanoMensal.
        /// </summary>
        [HttpPost]
        [Route("DetalhesPlanoMensal/{Tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DetalhesDashboard>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DetalhesDashboard>> DetalhesPlanoMensal(DashboardPlanoMensalRequest model, string Tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesPlanoMensal(model, Tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Uses the simplified request type, which it shares with the new-vehicle control chart and
        /// with the drill-downs of both.
        /// </summary>
        [HttpPost]
        [Route("GraficoFilaEspera")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoardSimples))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoardSimples> GraficoFilaEspera(DadosDashboardSimplificadoRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoDashboardFilaEspera(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Returns vehicle-level rows (DetalhesVeiculoDashboard) rather than the DetalhesDashboard
        /// rows of the flow and plan drill-downs.
        /// </summary>
        [HttpPost]
        [Route("DetalhesFilaEspera/{Tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DetalhesVeiculoDashboard>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DetalhesVeiculoDashboard>> DetalhesFilaEspera(DadosDashboardSimplificadoRequest model, string Tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesDashboardFilaEspera(model, Tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// A GET with company and resale in the route. Route values bind to empresa and revenda by
        /// name regardless of letter case, and this action forwards them as plain ints without any
        /// range check.
        /// </summary>
        [HttpGet]
        [Route("FichasFirmOrdersExpirados/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(FichasFirmOrdersExpiradosResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FichasFirmOrdersExpiradosResult> FichasFirmOrdersExpirados(int empresa, int revenda)
        {
            try
            {
                return Ok(moduloDadosDashboard.FichasFirmOrdersExpirados(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }



        /// <summary>
        /// Same request and result types as GraficoFilaEspera; only the module method called
        /// differs.
        /// </summary>
        [HttpPost]
        [Route("GraficoControleVeiculosNovos")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoardSimples))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoardSimples> GraficoControleVeiculosNovos(DadosDashboardSimplificadoRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoDashboardControleVeiculosNovos(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Pairs with GraficoControleVeiculosNovos. Tipo is taken verbatim from the URL, so any
        /// string reaches DetalhesControleVeiculosNovos unchecked.
        /// </summary>
        [HttpPost]
        [Route("DetalhesControleVeiculosNovos/{Tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DetalhesVeiculoDashboard>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DetalhesVeiculoDashboard>> DetalhesControleVeiculosNovos(DadosDashboardSimplificadoRequest model, string Tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesControleVeiculosNovos(model, Tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Workflow chart, fed by its own DashboardWorkflowRequest body.
        /// </summary>
        [HttpPost]
        [Route("GraficoWorkflow")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoardSimples))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoardSimples> GraficoWorkflow(DashboardWorkflowRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoWorkflow(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Serves DetalhesWorkflow/{Tipo}. The attribute route fixes the URL, not the method name,
        /// and this method differs from the other DetalhesControleVeiculosNovos by its parameter
        /// type. It forwards to the module's DetalhesWorkflow.
        /// </summary>
        [HttpPost]
        [Route("DetalhesWorkflow/{Tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DashboardWorkflowResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DashboardWorkflowResult>> DetalhesControleVeiculosNovos(DashboardWorkflowRequest model, string Tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesWorkflow(model, Tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Busca/resgate chart, built from a DashboardBuscaResgateRequest body.
        /// </summary>
        [HttpPost]
        [Route("GraficoBuscaResgate")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoardSimples))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoardSimples> GraficoBuscaResgate(DashboardBuscaResgateRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoBuscaResgate(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Drill-down for GraficoBuscaResgate, using the same body type plus the Tipo segment.
        /// </summary>
        [HttpPost]
        [Route("DetalhesBuscaResgate/{Tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DashboardBuscaResgateResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DashboardBuscaResgateResult>> DetalhesBuscaResgate(DashboardBuscaResgateRequest model, string Tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesBuscaResgate(model, Tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Month/year choices for the valores praticados selector; takes no input.
        /// </summary>
        [HttpGet]
        [Route("SelecaoMesAnoValoresPraticados")]
        [ProducesResponseType(200, Type = typeof(List<Utils.Model.ListaMesAnoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<Utils.Model.ListaMesAnoModel>> SelecaoMesAnoValoresPraticados()
        {
            try
            {
                // Same helper and server clock as SelecaoMesAnoPlanoMensal. The only difference
                // between the two selectors is the second argument, 0 here instead of 3.
                return Ok(DateTime.Now.ListaMesAno(11, 0));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Shares DashboardValoresVeiculosFaturadosRequest with the invoiced-vehicle chart, but
        /// returns its own DashboardValoresPraticadosResult rather than a column chart.
        /// </summary>
        [HttpPost]
        [Route("GraficoValoresPraticados")]
        [ProducesResponseType(200, Type = typeof(DashboardValoresPraticadosResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DashboardValoresPraticadosResult> GraficoValoresPraticados(DashboardValoresVeiculosFaturadosRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoValoresPraticados(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Column chart from the same request type as GraficoValoresPraticados, so one posted
        /// filter fits both.
        /// </summary>
        [HttpPost]
        [Route("GraficoVeiculosFaturados")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoardSimples))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoardSimples> GraficoVeiculosFaturados(DashboardValoresVeiculosFaturadosRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoVeiculosFaturados(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// The route uses lower-case {tipo}; binding by name is case-insensitive, so the segment
        /// reaches the tipo parameter and goes to the module unchanged.
        /// </summary>
        [HttpPost]
        [Route("DetalhesVeiculosFaturados/{tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DashboardVeiculosFaturadosResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DashboardVeiculosFaturadosResult>> DetalhesVeiculosFaturados(DashboardValoresVeiculosFaturadosRequest model,string tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesVeiculosFaturados(model, tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Ficha chart, built from a DashboardFichasRequest body.
        /// </summary>
        [HttpPost]
        [Route("GraficoFichas")]
        [ProducesResponseType(200, Type = typeof(ColunaGraficoDashBoardSimples))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ColunaGraficoDashBoardSimples> GraficoFichas(DashboardFichasRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoFichas(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Drill-down for GraficoFichas: the same body plus tipo from the route, passed straight to
        /// DetalhesFichas.
        /// </summary>
        [HttpPost]
        [Route("DetalhesFichas/{tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DashboardFichasResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DashboardFichasResult>> DetalhesFichas(DashboardFichasRequest model, string tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesFichas(model, tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// ISC survey chart with its own request and result types, unlike the shared column-chart
        /// shape of most charts here.
        /// </summary>
        [HttpPost]
        [Route("GraficoPesquisaISC")]
        [ProducesResponseType(200, Type = typeof(DashboardPesquisaISCResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DashboardPesquisaISCResult> GraficoPesquisaISC(DashboardPesquisaISCRequest model)
        {
            try
            {
                return Ok(moduloDadosDashboard.GraficoPesquisaISC(model));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Drill-down for GraficoPesquisaISC. It returns DetalhesPesquisaISCResult rows, and any
        /// exception takes the same catch path as every other action.
        /// </summary>
        [HttpPost]
        [Route("DetalhesPesquisaISC/{tipo}")]
        [ProducesResponseType(200, Type = typeof(List<DetalhesPesquisaISCResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DetalhesPesquisaISCResult>> DetalhesPesquisaISC(DashboardPesquisaISCRequest model, string tipo)
        {
            try
            {
                return Ok(moduloDadosDashboard.DetalhesPesquisaISC(model, tipo));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
