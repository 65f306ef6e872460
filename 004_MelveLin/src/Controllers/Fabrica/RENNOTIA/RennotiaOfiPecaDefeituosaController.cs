/*
 * Serves the maintenance screens for Itens remessa antecipada over the OfiPecaDefeituosa records.
 * It covers screen initialization, a list per Empresa and Revenda, fetching one record, create,
 * update and delete, and a ListaRegistrosFabrica list filtered by optional NroOs and NroSG. Each
 * action is a thin pass-through to RennotiaOfiPecaDefeituosaModulo that wraps the module's result
 * in 200 Ok and adds no validation of its own. All calls except InicializaTela go through the
 * single module instance held by the controller. Every action catches any exception and lets
 * ExceptionManager turn it into the response.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Clients address this controller under the RENNOTIAMntRemessaAntecipada prefix, not its class
    /// name.
    /// </summary>
    [Route("Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada")]
    [ApiController]
    public class RennotiaOfiPecaDefeituosaController : ControllerBase
    {
        private const string rota = "Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada";
        /// <summary>
        /// Initialized with each controller instance; ASP.NET Core activates controllers per
        /// request by default, so this module is not shared between requests.
        /// </summary>
        readonly RennotiaOfiPecaDefeituosaModulo modulo = new RennotiaOfiPecaDefeituosaModulo();

        /// <summary>
        /// Endpoint para inicializar a tela de Itens remessa antecipada
        /// [POST] /Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada/InicializaTela
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost
            ("InicializaTela")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaOfiPecaDefeituosaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiPecaDefeituosaInicializaTelaModel> InicializaTela(RennotiaOrdemDeServicoIniTelaRequesModel request)
        {
            try
            {
                // Calls the static InicializaTela on the type, so the modulo field plays no part
                // in this action.
                return Ok(RennotiaOfiPecaDefeituosaModulo.InicializaTela(request));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro decides the response: its StatusCode when set, otherwise
                // 500, with its Value as the body. Every catch below does the same.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Endpoint para obter a listagem de Itens remessa antecipada
        /// [GET] /Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada/Lista/{Empresa}/{Revenda}
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaOfiPecaDefeituosaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaOfiPecaDefeituosaModel>> ListaRegistrosOfiPecaDefeituosa(int Empresa, int Revenda)
        {
            try
            {
                // Both values come from the path; non-numeric segments fail binding, and
                // [ApiController] answers 400 before the module is called.
                return Ok(modulo.ObterListaOfiPecaDefeituosa(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Endpoint para obter um registro de Itens remessa antecipada
        /// [GET] /Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada/ObtemRegistro
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="NroSg"></param>
        /// <param name="NroOS"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(RennotiaOfiPecaDefeituosaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RennotiaOfiPecaDefeituosaModel> ObtemRegistroOfiPecaDefeituosa(int Empresa, int Revenda, int? NroSg, int? NroOS)
        {
            try
            {
                // The route has no placeholders, so all four values come from the query string: a
                // missing Empresa or Revenda binds as 0, and a missing NroSg or NroOS as null. The
                // module takes NroOS before NroSg, the reverse of this action's parameter order.
                return Ok(modulo.ObterPecaDefeituosa(Empresa, Revenda, NroOS, NroSg));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Endpoint para criar um registro de Itens remessa antecipada
        /// [POST] /Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada/CriaRegistro
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiPecaDefeituosa(RennotiaOfiPecaDefeituosaModel Registro)
        {
            try
            {
                // The record arrives as the JSON body, and the string the module returns is sent
                // back as the 200 body.
                return Ok(modulo.CriaRegistroOfiPecaDefeituosa(Registro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Endpoint para atualizar um registro de Itens remessa antecipada
        /// [PUT] /Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada/AlteraRegistro/
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiPecaDefeituosa(RennotiaOfiPecaDefeituosaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body has two parts: NovosDadosRegistro holds the new values and
                // IdentificadorRegistro names the record to change. The module receives them in
                // that order.
                return Ok(modulo.AlteraRegistroOfiPecaDefeituosa(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Endpoint para deletar um registro de Itens remessa antecipada
        /// [DELETE] /Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada/ExcluiRegistro/{Empresa}/{Revenda}/{Contato}/{NroSg}/{ItemEstoque}
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Situacao"></param>
        /// <param name="Contato"></param>
        /// <param name="NroSg"></param>
        /// <param name="ItemEstoque"></param>
        /// <returns></returns>
        [AcceptVerbs("DELETE")]
        [Route
            ("ExcluiRegistro/{Empresa}/{Revenda}/{Contato}/{NroSg}/{ItemEstoque}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiPecaDefeituosa(int Empresa, int Revenda, char Situacao, long Contato, string NroSg, int ItemEstoque)
        {
            try
            {
                // Situacao has no path placeholder, so it is read from the query string as one
                // char. The other five values come from the path, and NroSg is bound as a string
                // here while the GET actions take it as int?.
                return Ok(modulo.ExcluiRegistroOfiPecaDefeituosa(Empresa, Revenda, Situacao, Contato, NroSg, ItemEstoque));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Endpoint para obter a listagem de Itens remessa antecipada
        /// [GET] /Fabrica/RENNOTIA/RENNOTIAMntRemessaAntecipada/ListaRegistrosFabrica
        /// </summary>
        /// <param name="NroOs"></param>
        /// <param name="NroSG"></param>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ListaRegistrosFabrica")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaOfiPecaDefeituosaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaOfiPecaDefeituosaModel>> ListaRegistrosFabrica(int? NroOs, int? NroSG, int Empresa, int Revenda)
        {
            try
            {
                // All four values are query-string parameters, with NroOs and NroSG optional. The
                // module takes Empresa and Revenda first, the reverse of this signature's order.
                return Ok(modulo.ObterListaFabricaRENNOTIA(Empresa, Revenda, NroOs, NroSG));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
