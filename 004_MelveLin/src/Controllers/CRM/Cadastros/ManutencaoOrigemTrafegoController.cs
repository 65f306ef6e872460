using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Interfaces.Fabrica.Lorneren;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Modulos.CRM.Cadastros;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Controller da tela CRM+ -> Cadastro -> Origem -> Manutenção De Origem.
    /// </summary>
    [Route("CRMPlus/Cadastro/OrigemTrafego")]
    [ApiController]
    public class ManutencaoOrigemTrafegoController : ControllerBase
    {

        #region -> Inicializa Tela

        /// <summary>
        /// Método responsável por inicializar a tela de Manutenção de Origens.
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="Revenda">Código da revenda.</param>
        /// <returns>Retorna os dados de inicialização da tela</returns>
        [AcceptVerbs("POST")]
        [Route("InicializaTela")]
        [ProducesResponseType(200, Type = typeof(InicializaManutencaoOrigemTrafegoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaManutencaoOrigemTrafegoModel> InicializaTela(int Empresa, int Revenda)
        { 
            // Every endpoint here follows one pattern: build a fresh module per request, return
            // its result with 200, and turn any exception into a status and body chosen by the
            // exception manager.
            try
            {
                // Only this endpoint hands the module a HonParametroModulo; the create, change and
                // delete endpoints construct it without one, so screen initialisation is the only
                // path that reads those parameters.
                ManutencaoOrigemTrafegoModulo Modulo = new ManutencaoOrigemTrafegoModulo(new HonParametroModulo());

                // Revenda reaches only the initialisation call and the delete route; the origin
                // list below is filtered by Empresa alone.
                return Ok(Modulo.InicializaTela(Empresa, Revenda));
            }
            catch (Exception ex)
            {

                // The manager decides the status code; when it leaves it unset the response falls
                // back to 500, so a 412 only appears when the manager assigns it.
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ret.Value becomes the response body as is, whether it is a plain message or an
                // exception model, matching the 412 and 500 types declared above.
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
        }

        #endregion

        #region -> Listar Origem

        /// <summary>
        /// Método responsável por listar as origens existentes.
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <returns>Retorna a lista de origens da empresa informada.</returns>
        [AcceptVerbs("POST")]
        [Route("ListaOrigemTrafego")]
        [ProducesResponseType(200, Type = typeof(List<CacOrigemTrafegoFAAModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacOrigemTrafegoFAAModel>> ListaOrigemTrafego(int Empresa)
        {
            // Listing goes through CacOrigemTrafegoModulo rather than the maintenance module, so
            // list rules live in a different class from the create and change rules.
            try
            {
                // A new module per call keeps no state between requests.
                CacOrigemTrafegoModulo Modulo = new CacOrigemTrafegoModulo();

                // Only the company code filters the list; two dealerships of the same company get
                // the same origins.
                return Ok(Modulo.ObterListaCacOrigemTrafego(Empresa));
            }
            catch(Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
            
        }

        #endregion

        #region -> Cadastrar Origem

        /// <summary>
        /// Método responsável por realizar o cadastro de novas origens de trafego.
        /// </summary>
        /// <param name="Registro">Dados da origem a ser cadastrada.</param>
        /// <returns>Mensagem de sucesso da operação.</returns>
        [AcceptVerbs("POST")]
        [Route("CadastraOrigemTrafego")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastraOrigemTrafego([FromBody] OrigemTrafegoModel Registro)
        {
            // The body is bound explicitly with FromBody; under ApiController a complex type would
            // be read from the body anyway, so the attribute only makes that visible.
            try
            {
                // Created without the parameter module, unlike InicializaTela; whatever that
                // module supplies is not available here.
                ManutencaoOrigemTrafegoModulo Modulo = new ManutencaoOrigemTrafegoModulo();

                // The string returned by the module is passed straight back as the success
                // message.
                return Ok(Modulo.CadastraOrigemTrafego(Registro));
            }
            catch(Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
            
        }

        #endregion

        #region -> Alterar Origem

        /// <summary>
        /// Método responsável por alterar uma origem.
        /// </summary>
        /// <param name="Registro">Dados da origem a ser alterada.</param>
        /// <returns>Mensagem de sucesso da operação.</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraOrigemTrafego")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraOrigemTrafego(CacOrigemTrafegoEstruturaUpdateModel Registro)
        {
            // The update model has no FromBody attribute, but as a complex type under
            // ApiController it is still read from the request body.
            try
            {
                ManutencaoOrigemTrafegoModulo Modulo = new ManutencaoOrigemTrafegoModulo();

                // The module returns the success message; this action adds no validation of its
                // own.
                return Ok(Modulo.AlteraOrigemTrafego(Registro));
            }
            catch(Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
            
        }

        #endregion

        #region -> Excluir Origem

        /// <summary>
        /// Método responsável por realizar a exclusão da origem conforme origem informada.
        /// </summary>
        /// <param name="Empresa">Código da empresa do origem.</param>
        /// <param name="Revenda">Código da revenda da origem</param>
        /// <param name="OrigemTrafego">Código da origem a deletar.</param>
        /// <returns>Mensagem de sucesso da exclusão.</returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiOrigemTrafego/{Empresa}/{Revenda}/{OrigemTrafego}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiOrigemTrafego(int Empresa, int Revenda, int OrigemTrafego)
        {
            // All three keys come from the route, so a request missing any of them does not match
            // this action.
            try
            {
                ManutencaoOrigemTrafegoModulo Modulo = new ManutencaoOrigemTrafegoModulo();

                // The delete is keyed by company, dealership and origin, whereas the origin list
                // is keyed by company only.
                return Ok(Modulo.ExcluiOrigemTrafego(Empresa, Revenda, OrigemTrafego));
            }
            catch(Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
            
        }

        #endregion

        #region -> Listar Subtipo

        /// <summary>
        /// Método responsável por listar os subtipos de determinada origem.
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="OrigemTrafego">Código da origem a listar.</param>
        /// <returns>Retorna a lista de subtipos de determinada origem.</returns>
        [AcceptVerbs("POST")]
        [Route("ListaSubtipoTrafego")]
        [ProducesResponseType(200, Type = typeof(List<CacSubtipoTrafegoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacSubtipoTrafegoModel>> ListaSubtipoTrafego(int Empresa, int OrigemTrafego)
        {
            // Subtypes are always fetched for one origin within one company; there is no
            // dealership filter.
            try
            {
                CacSubtipoTrafegoModulo Modulo = new CacSubtipoTrafegoModulo();

                // The result is returned as given by the module, so an empty list comes back as
                // 200 with an empty array.
                return Ok(Modulo.ObterListaSubtipoTrafego(Empresa, OrigemTrafego));
            }
            catch(Exception ex)
            {

                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
            
        }

        #endregion
        
        #region -> CadastraSubtipoTrafego

        /// <summary>
        /// Método responsável por realizar o cadastro de subtipo.
        /// </summary>
        /// <param name="Registro">Dados do subtipo a ser cadastrado.</param>
        /// <returns>Retorna a mensagem de sucesso da operação realizada.</returns>
        [AcceptVerbs("POST")]
        [Route("CadastraSubtipoTrafego")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastraSubtipoTrafego([FromBody] CacSubtipoTrafegoModel Registro)
        {
            // Subtype creation and change go through the maintenance module, while subtype listing
            // and deletion go through CacSubtipoTrafegoModulo.
            try
            {
                ManutencaoOrigemTrafegoModulo Modulo = new ManutencaoOrigemTrafegoModulo();

                // The success message comes from the module.
                return Ok(Modulo.CadastraSubtipoTrafego(Registro));
            }
            catch(Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
            
        }
        
        #endregion

        #region -> Alterar SubTipo

        /// <summary>
        /// Método responsável por alterar um subtipo de origem.
        /// </summary>
        /// <param name="Registro">Dados do subtipo a ser alterado.</param>
        /// <returns>Retorna a mensagem de sucesso da operação realizada.</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraSubtipoTrafego")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraSubtipoTrafego(CacSubtipoTrafegoEstruturaUpdateModel Registro)
        {
            try
            {
                // Same module as creation, so creation and change share its rules.
                ManutencaoOrigemTrafegoModulo Modulo = new ManutencaoOrigemTrafegoModulo();

                return Ok(Modulo.AlteraSubtipoTrafego(Registro));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
        }

        #endregion

        #region -> Excluir SubTipo

        /// <summary>
        /// Método responsável por realizar a exclusão do Subtipo conforme código informado.
        /// </summary>
        /// <param name="Empresa">Código da empresa do origem.</param>
        /// <param name="OrigemTrafego">Código da origem do subtipo.</param>
        /// <param name="Subtipo">Código do subtipo a deletar.</param>
        /// <returns>Mensagem de sucesso da exclusão.</returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiSubtipoTrafego/{Empresa}/{OrigemTrafego}/{Subtipo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiSubtipoTrafego(int Empresa, int OrigemTrafego, int Subtipo)
        {
            // Deletion bypasses the maintenance module and calls CacSubtipoTrafegoModulo directly,
            // so checks done only in the maintenance module do not run here.
            try
            {
                CacSubtipoTrafegoModulo Modulo = new CacSubtipoTrafegoModulo();

                // The subtype is identified by company, origin and subtype code together; the
                // subtype code alone is not enough.
                return Ok(Modulo.ExcluiRegistroCacSubtipoTrafego(Empresa, OrigemTrafego, Subtipo));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }

        }
        
        #endregion
        
        #region -> ListaDepartamentoOrigem
        
        /// <summary>
        /// Método responsável por verificar todos os departamentos disponivéis
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="OrigemTrafego">Código da origem.</param>
        /// <returns>Retorna a lista de departamentos que estão disponíveis.</returns>
        [AcceptVerbs("POST")]
        [Route("ListaDepartamentoOrigem")]
        [ProducesResponseType(200, Type = typeof(List<GerDepartamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerDepartamentoModel>> ListaDepartamentoOrigemTrafego(int Empresa, int OrigemTrafego)
        {
            // Unlike the actions above, the module is not kept in a local and is created inline.
            try
            {
                // Departments are looked up for one origin within one company.
                return Ok(new GerDepartamentoModulo().ListaDepartamentoOrigemTrafego(Empresa, OrigemTrafego));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
        }

        #endregion

        #region -> SelRegistroDepartamento

        /// <summary>
        /// Método responsável por retornar o Seletor Genérico dos departamentos disponívels para uma determinada origem e não disponíveis.
        /// </summary>
        /// <param name="pFiltro">Filtros de parametrização do seletor.</param>
        /// <returns>Retorna o Seletor Genérico.</returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento([FromBody] GerDepartamentoSelRegistroEmpresaRequest pFiltro)
        {
            // The declared responses list 200 and 500 only, yet any status set by the exception
            // manager, 412 included, can still be returned.
            try
            {
                // The second argument is always true on this screen; it changes how the department
                // selector is built.
                return Ok(new GerDepartamentoModulo().SelRegistroGerDepartamentoEmpresa(pFiltro, true));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
        }

        #endregion

        #region -> CadastrarOrigemTrafegoDepartamento

        /// <summary>
        /// Método responsável por realizar o cadastro dos departamentos vinculado a origem informada.
        /// </summary>
        /// <param name="pFiltro">Objeto contendo os filtros da busca.</param>
        /// <returns>Retorna mensagem de sucesso caso cadastro seja realizado com sucesso.</returns>
        [AcceptVerbs("POST")]
        [Route("CadastrarOrigemTrafegoDepartamento")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> CadastrarOrigemTrafegoDepartamento([FromBody] ListaCacOrigemTrafegoDeptModel pFiltro)
        {
            // The declared success type is bool, unlike the string messages returned by the other
            // create endpoints.
            try
            {
                ManutencaoOrigemTrafegoModulo Modulo = new ManutencaoOrigemTrafegoModulo();

                // All department links for the origin come in one request as a list model.
                return Ok(Modulo.CadastrarOrigemTrafegoDepartamento(pFiltro));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }

        }

        #endregion

    }
}
