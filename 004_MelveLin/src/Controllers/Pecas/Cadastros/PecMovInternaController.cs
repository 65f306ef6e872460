using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Every action is reached under this prefix, so renaming it breaks all client URLs for
    /// internal parts movements at once.
    /// </summary>
    [Route("Pecas/PecMovInterna")]
    [ApiController]
    public class PecMovInternaController : ControllerBase
    {
        /// <summary>
        /// Kept next to the route attribute so both read the same path; the attribute, not this
        /// constant, decides routing.
        /// </summary>
        private const string rota = "Pecas/PecMovInterna";
        /// <summary>
        /// One module instance per controller instance; ASP.NET Core builds a controller per
        /// request, so no module state is shared between requests.
        /// </summary>
        private readonly PecMovInternaModulo modulo = new();

        /// <summary>
        /// Método que retorna a lista de registros da tabela 
        /// </summary>
        /// <param name="Empresa">Indica o código da empresa a ser pesquisada</param>
        /// <param name="Revenda">Indica o código da revenda a ser pesquisada</param>
        /// <returns>Retorna uma lista de <see cref="PecMovInternaModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<PecMovInternaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecMovInternaModel>> ListaRegistrosPecMovInterna(int Empresa, int Revenda)
        {
            // Any exception from the module is caught here and turned into an HTTP response, so
            // the client never gets an unhandled server error page.
            try
            {
              
                // The empresa and revenda codes come straight from the URL segments; a non-numeric
                // segment does not bind to int.
                return Ok(modulo.ObterListaPecMovInterna(Empresa, Revenda));
               

            }
            catch (Exception ex)
            {
                // The exception manager decides the status code and body; this is how a 412
                // message from the module reaches the client.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager's result carries no status code, 500 is used so a failure is
                // never reported as success.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

         /// <summary>
        /// Médodo responsável por retornar um PecMovInterna
        /// </summary>
        /// <param name="Identificador">Indica os identificadores do registro a ser pesquisado</param>
        /// <returns>Retorna um <see cref="PecMovInternaModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(PecMovInternaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecMovInternaModel> ObtemRegistroPecMovInterna(PecMovInternaBaseModel Identificador)
        {
            try
            {
               
                // Fetching uses POST with a body because the identifier is a composite model
                // rather than a single route value.
                return Ok(modulo.ObterRegistroPecMovInterna(Identificador));
               

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

       /// <summary>
        /// Médodo responsável por criar um PecMovInterna
        /// </summary>
        /// <param name="Registro">Indica o PecMovInterna a ser criado</param>
        /// <returns>Retorna uma string do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecMovInterna(PecMovInternaModel Registro)
        {
            try
            {
              
                return Ok(modulo.CriaRegistroPecMovInterna(Registro));
              
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

         /// <summary>
        /// Médodo responsável por alterar um PecMovInterna
        /// </summary>
        /// <param name="Registro">Indica os valores que irão ser alterados do PecMovInterna</param>
        /// <returns>Retorna "ok" do cliente que consumir a rota</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecMovInterna(PecMovInternaEstruturaUpdateModel Registro)
        {
            try
            {
              
                // The update body carries the new data and the identifier of the record to change
                // as separate parts, and both are passed on.
                return Ok(modulo.AlteraRegistroPecMovInterna(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
              
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    /// <summary>
        /// Médodo responsável por excluir um PecMovInterna
        /// </summary>
        /// <param name="Empresa">Indica o código da empresa do registro a ser excluído</param>
        /// <param name="Revenda">Indica o código da revenda do registro a ser excluído</param>
        /// <param name="ID">Indica o ID do registro a ser excluído</param>
        /// <returns>Retorna "ok" do cliente que consumir a rota</returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecMovInterna(int Empresa, int Revenda, int Id)
        {
            try
            {
              
                // The route template names the segment Id while the summary says ID; binding
                // ignores case, so both refer to the same value.
                return Ok(modulo.ExcluiRegistroPecMovInterna(Empresa, Revenda, Id));
              
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

                   
    }
}
