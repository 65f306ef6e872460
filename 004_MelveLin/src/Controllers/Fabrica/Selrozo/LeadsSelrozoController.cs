/*
 * Exposes HTTP endpoints that read, store, update and process leads for a company (empresa) and
 * dealer (revenda). Several actions first ask ToyLeadsTDosCampanhasModulo whether that pair uses
 * the TDos campaign flow. Depending on the answer, the same request goes either to that module or
 * to ToyLeadsEntradaModulo, so both back ends must return compatible shapes. The controller holds
 * no state, and each call builds fresh module instances. Every action catches any exception and
 * answers 400, mostly with the user message list built by the Conexao singleton.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Responses.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Selrozo.Modulos.Campanhas;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    /// <summary>
    /// Attribute routing makes every action path relative to Fabrica/Selrozo/LeadsSelrozo.
    /// [ApiController] makes simple parameters that are not in the route bind from the query
    /// string.
    /// </summary>
    [Route("Fabrica/Selrozo/LeadsSelrozo")]
    [ApiController]
    public class LeadsSelrozoController : ControllerBase
    {

        /// <summary>
        /// Returns the per-company lead search parameters from a static call, with no empresa or
        /// revenda filter applied.
        /// </summary>
        [HttpGet]
        [Route("Parametros")]
        public ActionResult<System.Collections.Generic.List<ToyParametroLeadsModel>> Parametros()
        {
            try
            {
                var result = ToyParametroModulo.RetornaParametrosEmpresasBuscaLeads();
                return Ok(result);
            }
            catch (Exception e)
            {
                // The empty second argument is passed to RetornaMensagemUsuario unchanged, and the
                // resulting message list becomes the 400 body.
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }

        /// <summary>
        /// TESTE BUSCAR LEADS
        /// </summary>
        /// <param name="dataProcessamento"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("TesteIntegracaoLeads")]
        public ActionResult<System.Collections.Generic.List<ToyParametroLeadsModel>> Leads2Database(DateTime? dataProcessamento)
        {
            try
            {
                var lModulo = new ToyLeadsEntradaModulo();
                // dataProcessamento may be null when the query string omits it; it is forwarded
                // unchanged together with a fixed false flag.
                var result = lModulo.GetToyLeads(dataProcessamento, false);
                return Ok(result);
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }

        /// <summary>
        /// Both ids come from the route, so MaxLeadId/1/3 reaches the module as empresa 1 and
        /// revenda 3, and the int result is returned as is.
        /// </summary>
        [HttpGet]
        [Route("MaxLeadId/{empresa}/{revenda}")]
        public ActionResult<int> MaxLeadId(int empresa, int revenda)
        {
            try
            {
                var lModulo = new ToyLeadsEntradaModulo();
                var result = lModulo.GetMaxLeadId(empresa, revenda);
                return Ok(result);

            }
            catch (Exception e)
            {
                System.Collections.Generic.List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }

        /// <summary>
        /// empresa, revenda and dataProcessamento are simple types, so they bind from the query
        /// string rather than the body.
        /// </summary>
        [HttpPost]
        [Route("GravaLeads")]
        public ActionResult<int> PostLeads2Database(int empresa, int revenda, DateTime? dataProcessamento)
        {
            try
            {
                var qtdeRegistros = 0;

                // The TDos check and the work that follows use separate, freshly created module
                // instances.
                if (new ToyLeadsTDosCampanhasModulo().UtilizaLeadsTdos(empresa, revenda))
                {
                    // In the TDos path, the reported count is the number of campaign items in the
                    // result of ManterLeads, and dataProcessamento is not used. In the other path,
                    // the count is whatever GravaToyLeads returns.
                    qtdeRegistros = new ToyLeadsTDosCampanhasModulo().ManterLeads(empresa, revenda).Campanha.Items.Count;
                }
                else
                {
                    qtdeRegistros = new ToyLeadsEntradaModulo().GravaToyLeads(dataProcessamento);
                }
                return Ok(qtdeRegistros);

            }
            catch (Exception e)
            {
                System.Collections.Generic.List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }

        /// <summary>
        /// Passing null as the ficha argument asks either module for the whole list of that company
        /// and dealer. GetLead passes a concrete ficha instead.
        /// </summary>
        [HttpGet]
        [Route("{empresa}/{revenda}")]
        public ActionResult<System.Collections.Generic.List<ToyLeadsModel>> GetLeads(int empresa, int revenda)
        {
            try
            {
                System.Collections.Generic.List<ToyLeadsModel> leads;

                if (new ToyLeadsTDosCampanhasModulo().UtilizaLeadsTdos(empresa, revenda))
                {
                    leads = new ToyLeadsTDosCampanhasModulo().GetLeadsList(empresa, revenda, null);
                }
                else
                {
                    leads = new ToyLeadsEntradaModulo().ObtemListaLeads(empresa, revenda, null);
                }

                return Ok(leads);
            }
            catch (Exception e)
            {
                System.Collections.Generic.List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }

        [HttpGet]
        [Route("{empresa}/{revenda}/{ficha}")]
        public ActionResult<ToyLeadsModel> GetLead(int empresa, int revenda, long ficha)
        {
            try
            {
                System.Collections.Generic.List<ToyLeadsModel> leads;

                if (new ToyLeadsTDosCampanhasModulo().UtilizaLeadsTdos(empresa, revenda))
                {
                    leads = new ToyLeadsTDosCampanhasModulo().GetLeadsList(empresa, revenda, ficha);
                }
                else
                {
                    leads = new ToyLeadsEntradaModulo().ObtemListaLeads(empresa, revenda, ficha);
                }

                // Only the first element is returned, even if the module yields several. A null or
                // empty list still answers 200, but with the plain text "Registro não localizado"
                // instead of a lead.
                if (leads != null && leads.Count > 0)
                {
                    return Ok(leads[0]);
                }
                else
                {
                    return Ok("Registro não localizado");
                }
            }
            catch (Exception e)
            {
                System.Collections.Generic.List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }

        /// <summary>
        /// This route has no TDos branch: updates go to ToyLeadsEntradaModulo in every case, with
        /// null as the second argument.
        /// </summary>
        [HttpPost]
        [Route("AtualizaFicha")]
        public ActionResult<int> UpdateFicha(ToyLeadsUpdateModel updateModel)
        {
            try
            {
                int result = new ToyLeadsEntradaModulo().UpdateFicha(updateModel, null);
                return Ok(result);

            }
            catch (Exception e)
            {
                System.Collections.Generic.List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }
        /// <summary>
        /// empresa comes from the route and descricao from the query string. The lookup is
        /// delegated to the CRM contact form module.
        /// </summary>
        [HttpGet]
        [Route("FormaContato/{empresa}")]
        public ActionResult<int> GetFormaContato(int empresa, string descricao)
        {
            try
            {
                var result = new MelveLin.CRM.Modulo.CacFormaContatoModulo().ObterFormaContato(empresa, descricao);
                return Ok(result);

            }
            catch (Exception e)
            {
                System.Collections.Generic.List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, retorno);
            }
        }

        /// <summary>
        /// Obtem a data da última sincronização do aplicativo mobile do LEAD específico de uma empresa cliente
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns>última sincronizacao feita pelo aplicativo mobile SELROZO</returns>
        [HttpGet]
        [Route("ObterDataUltimaSincronizacaoLead/{Empresa}/{Revenda}")]
        public ActionResult<DateTime?> ObterDataUltimaSincronizacaoLead(int Empresa, int Revenda)
        {
            try
            {
                var resultado = new ToyLeadsEntradaModulo().ObterDataUltimaSincronizacaoLead(Empresa, Revenda);
                return Ok(resultado);
            }
            catch (Exception e)
            {
                // This action uses the warning variant of the message builder, passed through
                // BadRequest, which also yields status 400.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
            }
        }

        [HttpPost]
        [Route("ProcessarLeads")]
        public ActionResult<System.Collections.Generic.List<ToyLeadsModel>> ProcessarLeads(FiltrosProcessarToyLeadsModel Filtros)
        {
            try
            {
                // A null list and an empty list are both rejected with the same ArgumentException.
                // The catch turns it into a 400 warning before either module is called.
                if (Filtros.Leads == null)
                {
                    throw new ArgumentException("Nenhum Lead informado.");
                }
                else if (Filtros.Leads.Count == 0)
                {
                    throw new ArgumentException("Nenhum Lead informado.");
                }

                // The TDos path hands the whole filter object to ManutencaoLeads, and the other
                // path hands it to ProcessarLeads. On success, only a fixed confirmation text is
                // returned.
                if (new ToyLeadsTDosCampanhasModulo().UtilizaLeadsTdos(Filtros.Empresa, Filtros.Revenda))
                {
                    new ToyLeadsTDosCampanhasModulo().ManutencaoLeads(Filtros);
                }
                else
                {
                    new ToyLeadsEntradaModulo().ProcessarLeads(Filtros);
                }

                return Ok("Leads Processados com sucesso!");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
            }
        }

        [HttpPost]
        [Route("SelecionarModelo")]
        public ActionResult<System.Collections.Generic.List<VeiFamiliaModel>> SelecionarModelo(FiltroSelecionaModelo Filtros)
        {
            try
            {
                MelveLin.Veiculo.Modulo.VeiModeloModulo vModulo = new MelveLin.Veiculo.Modulo.VeiModeloModulo();

                // When Revenda is null, dealer 1 is used to look up the brand (Marca). That brand,
                // with the company, is what selects the models.
                string mckMarca = new GerRevendaModulo(Filtros.Empresa, Filtros.Revenda ?? 1).Marca;
                return Ok(vModulo.SelecionarModelo(Filtros.Empresa, mckMarca, -1));
            }
            catch (Exception e)
            {
                // Failures here return only the raw exception message, without the Conexao message
                // builder.
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Retrieves all leads listed in the CAMPANHA TDOS database according to the filter values.
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns>List of CAMPANHA TDOS leads according to the filter passed as a parameter.</returns>
        [HttpGet]
        [Route("GetLeadsByFilters")]
        [ProducesResponseType(200, Type = typeof(System.Collections.Generic.List<ToyGetLeadTdosResponse>))]
        [ProducesResponseType(412, Type = typeof(System.Collections.Generic.List<ToyGetLeadTdosResponse>))]
        [ProducesResponseType(500, Type = typeof(Exception))]
        public ActionResult<System.Collections.Generic.List<ToyGetLeadTdosResponse>> GetLeadsFiltros(ToyGetLeadsFiltrosModel filtros)
        {
            try
            {
                // This route goes straight to the TDos module, with no UtilizaLeadsTdos check.
                var response = new ToyLeadsTDosCampanhasModulo().GetLeadByFilters(filtros);

                return Ok(response);
            }
            catch (Exception e)
            {
                // Errors are shaped by ExceptionManager, and its Value is sent with status 400.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode((int)HttpStatusCode.BadRequest, result.Value);
            }
        }
    }
}
