/*
 * Exposes web API endpoints for contact distribution. They search contacts, send contacts to an
 * agenda or a seller portfolio, compute sale-date fields, return note details, and supply
 * selection lists such as sellers, segments, part categories, part groups, departments, traffic
 * origins and contact forms. Every action follows one pattern: it delegates to a module, wraps the
 * result in a 200 OK, and turns any exception into a status code and body through
 * ExceptionManager. The only state the actions share is the DistribuiContatosModulo field; the
 * other modules are either created inside the action or called statically. The controller itself
 * enforces no order of calls between endpoints.
 */
using MelveLin.Application.VEP.Modulo.Gestao;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.VEP
{
    /// <summary>
    /// Each action's Route is appended to this prefix, so a search request goes to
    /// VendaExternaPecas/Gestao/DistribuicaoContatos/Pesquisa. Because of ApiController, complex
    /// POST parameters are bound from the request body, and invalid model state is answered with
    /// 400 before the action runs.
    /// </summary>
    [Route("VendaExternaPecas/Gestao/DistribuicaoContatos")]
    [ApiController]
    public class VendaExternaPecasDistribuicaoContatosController : ControllerBase
    {
        /// <summary>
        /// This field is created with the controller. ASP.NET Core builds a controller per request
        /// by default, so each request gets its own module instance. Six actions use it: the
        /// search, both distribution actions, CalculaDias, the agenda screen data and Detalhes.
        /// </summary>
        private readonly DistribuiContatosModulo ModuloDistribuiContatos = new DistribuiContatosModulo();

        /// <summary>
        /// Returns the contacts matching the filter in the request body.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<DistribuiContatosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Pesquisa")]
        public ActionResult<List<DistribuiContatosModel>> PesquisaDistribuicaoContatos(FiltroDistribuiContatosModel filtro)
        {
            try
            {
                // The module's list becomes the response body unchanged. A null result would be
                // written as 204 by the default null-value formatter, not as an empty list.
                return Ok(ModuloDistribuiContatos.PesquisaContatos(filtro));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an ObjectResult. When that result
                // carries no status code, the next line falls back to 500. For example, a result
                // with a null StatusCode is returned as 500 with its Value as the body.
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Sends the contacts described in the body to an agenda.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Resultado/DefinirCarteiraAgenda")]
        public ActionResult<string> DefinirCarteiraAgenda(DistribuicaoParaAgendaModel dados)
        {
            try
            {
                // Any return value from the module is ignored here. Success is signalled only by
                // reaching the next line without an exception.
                ModuloDistribuiContatos.DistribuiContatoParaAgenda(dados);
                // The response body is this fixed message whatever the module did. Failures
                // surface only through the catch block.
                return Ok("Contatos encaminhados com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Resultado/AtribuirCarteiraVendedor")]
        public ActionResult<string> AtribuirCarteiraVendedor(DistribuicaoParaVendedorModel dados)
        {
            try
            {
                // Unlike DefinirCarteiraAgenda, whatever AtribuiCarteiraVendedor returns is sent
                // back as the response body.
                return Ok(ModuloDistribuiContatos.AtribuiCarteiraVendedor(dados));
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Both route segments must parse as int. A non-numeric segment fails model binding and
        /// produces a 400 instead of reaching the catch block.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelRegistroVendedor/{empresa}/{revenda}")]
        public ActionResult<SelRegistro> SelRegistroVendedor(int empresa, int revenda)
        {
            try
            {
                // A new FatVendedorModulo is created on every call rather than being kept as a
                // field.
                var retorno = new FatVendedorModulo().SelRegistroVendedor(empresa, revenda);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// departamento is not part of the route template, so it is bound from the query string,
        /// for example SelRegistroVendedorCampanha/1/2?departamento=X.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelRegistroVendedorCampanha/{empresa}/{revenda}")]
        public ActionResult<SelRegistro> SelRegistroVendedorCampanha(int empresa, int revenda, string departamento)
        {
            try
            {
                var retorno = new FatVendedorModulo().SelRegistroVendedorCampanha(empresa, revenda, departamento);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Cliente/SelRegistroSegmento")]
        public ActionResult<SelRegistro> SelRegistroSegmentos()
        {
            try
            {
                // This call takes no parameters, so the list is not narrowed by company or branch.
                SelRegistro retorno = new FatSegmentoModulo().SelRegistroSegmento();

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(DataVendaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Pecas/PreencheCamposDataVenda/{dias}")]
        public ActionResult<DataVendaModel> CalculaDias(int dias)
        {
            try
            {
                // dias comes straight from the route. Whatever DataVendaModel the module builds
                // from it is returned without changes.
                var retorno = ModuloDistribuiContatos.CalculaDias(dias);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Pecas/SelRegistroCategoriaPeca/{empresa}")]
        public ActionResult<SelRegistro> SelRegistroCategoriaPecas(int empresa)
        {
            try
            {
                // The second and third arguments are fixed to 0 and an empty string. Only empresa
                // changes from one request to the next.
                var retorno = new PecCategoriaItensModulo().SelRegistroCategoriaPecas(empresa, 0, "");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// The request body is bound into a PecasGrupoModulo instance, which is then used as the
        /// filter for the static lookup.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Pecas/SelRegistroGrupoPeca")]
        public ActionResult<SelRegistro> SelRegistroGrupoPeca(PecasGrupoModulo pFiltro)
        {
            try
            {
                // The cast gives the null a string type, which selects the SelecionaGrupos
                // overload whose second parameter is a string.
                var retorno = PecasGrupoModulo.SelecionaGrupos(pFiltro, (string)null);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelRegistroDepartamento/{empresa}/{revenda}")]
        public ActionResult<SelRegistro> SelRegistroGerDepartamentoEmpresaRevendaDupla(int empresa, int revenda)
        {
            try
            {
                // Both pairs of fields, the plain ones and the Tela ones, receive the same route
                // values. Selecionados is set to an empty string rather than left at its default.
                var filtro = new SelRegistroFiltroGerDepartamentoEmpresaRevendaDupla
                {
                    Empresa = empresa,
                    EmpresaTela = empresa,
                    Revenda = revenda,
                    RevendaTela = revenda,
                    Selecionados = string.Empty,
                };

                // The three boolean flags are fixed for this endpoint, so callers cannot vary
                // them.
                var retorno = GerDepartamento.SelRegistroGerDepartamentoEmpresaRevendaDupla(filtro, true, true, false);
                // execute runs before Ok, so the serialized object is the one after execution.
                // Removing this line would return it unexecuted.
                retorno.execute();

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(DadosModalDistribuiParaAgendaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AtribuirAgendaVendedor/DadosDaTela/{empresa}/{revenda}")]
        public ActionResult<DadosModalDistribuiParaAgendaModel> DadosDaTelaAtribuirAgendaVendedor(int empresa, int revenda, int? vendedorSelecionado, long? tipoDeContato)
        {
            try
            {
                // vendedorSelecionado and tipoDeContato are nullable and not in the route, so they
                // come from the query string and reach the module as null when omitted.
                return Ok(ModuloDistribuiContatos.DadosDaTelaAtribuirAgendaVendedor(empresa, revenda, vendedorSelecionado, tipoDeContato));
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))] 
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [Route("AtribuirAgendaVendedor/SelRegistroOrigemTrafego")]
        public ActionResult<SelRegistro> SelecionarOrigemTrafego(SelRegistroOrigemTrafegoRequest pFiltro)
        {
            try
            {
                // The flag and the two strings are fixed for this endpoint. The last string is
                // semicolon-separated text passed through unchanged.
                var retorno = MelveLin.CRM.Modulo.CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(pFiltro, false, "DES_ORIGEM_TRAFEGO", "Código;Descrição");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// The request body is bound into a CacFormaContatoModulo instance, which serves as the
        /// filter argument of its own static method.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AtribuirAgendaVendedor/SelecionaFormaContato")]
        public ActionResult<SelRegistro> SelecionarFormaContato(MelveLin.CRM.Modulo.CacFormaContatoModulo pFiltro)
        {
            try
            {
                // Both flags are fixed to false for this endpoint.
                var retorno = MelveLin.CRM.Modulo.CacFormaContatoModulo.SelRegistroFormaContato(pFiltro, false, false);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// All four segments are int route values, so a non-numeric segment is rejected with 400
        /// before the module is called.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(DistribuicaoContatosDetalhesNotaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Detalhes/{empresa}/{revenda}/{cliente}/{coluna}")]
        public ActionResult<DistribuicaoContatosDetalhesNotaModel> Detalhes(int empresa, int revenda, int cliente, int coluna)
        {
            try
            {
                // The four values pass to DetalhesNota in route order, and its result is returned
                // as the body.
                return Ok(ModuloDistribuiContatos.DetalhesNota(empresa, revenda, cliente, coluna));
            }
            catch (Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
