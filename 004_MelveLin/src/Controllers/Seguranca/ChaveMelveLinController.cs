/*
 * Offers license and key endpoints at root-level routes, since the class has no route prefix. Most
 * actions go through the ChaveMelveLinModulo field; ChaveProdutoValida uses ConsultaChaveModulo.
 * Errors in the license actions become a 400 with a user message from Conexao. The key checks map
 * UnauthorizedAccessException to 403 and other exceptions to 400, and ChaveProdutoValida also uses
 * BeltaroException's own status code and error object.
 */
using System;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Seguranca.Modulo;
using MelveLin.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Seguranca
{
    [ApiController]
    public class ChaveMelveLinController : ControllerBase
    {
        /// <summary>
        /// Used only by ChaveProdutoValida; the other actions use the chaveMelveLinModulo field
        /// declared further down.
        /// </summary>
        private readonly ConsultaChaveModulo chaveModulo = new();

        public ChaveMelveLinController()
        {
        }

        [Route("ObterLicencaUsuarios")]
        [HttpGet]
        public ActionResult<ChaveMelveLinModel> ObterNumeroLicencasUtilizadas()
        {
            try
            {
                return Ok(chaveMelveLinModulo.RetornaNumeroLicenca());
            }
            catch (Exception erro)
            {
                var listaMensagem = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");
                // The failure is always returned as 400, whatever the exception type, with the
                // message text from Conexao.
                return StatusCode(400, listaMensagem);
            }
        }

        [Route("ObterUsuariosLogados")]
        [HttpGet]
        public ActionResult<UsuariosModel[]> ObterUsuariosLogados()
        {
            try
            {
                int numeroLicencasLiberadas = chaveMelveLinModulo.RetornaNumeroLicenca().NumeroUsuariosLogados;
                // The response is an anonymous object with two members: the count from
                // RetornaNumeroLicenca and the logged-in users list. This calls the module twice
                // in one request.
                var resultado = new { numeroLicencasLiberadas, usuariosLogados = chaveMelveLinModulo.RetornaUsuariosLogados() };

                return Ok(resultado);
            }
            catch (Exception erro)
            {
                var listaMensagem = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");
                return StatusCode(400, listaMensagem);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this field is ready for every
        /// action even though it is declared after them.
        /// </summary>
        private MelveLin.Seguranca.Modulo.ChaveMelveLinModulo chaveMelveLinModulo = new();

        /// <summary>
        /// Catch order matters: UnauthorizedAccessException and BeltaroException must stay ahead of
        /// the general Exception handler or they would fall into the plain 400.
        /// </summary>
        [HttpGet("ChaveProdutoValida/{empresa}/{produto}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(403)]
        [ProducesResponseType(412)]
        public ActionResult<BusBaseResponse> ChaveProdutoValida(int empresa, string produto)
        {
            try
            {
                return Ok(chaveModulo.ChaveProdutoValida(
                    empresa,
                    produto
                    ));
            }
            catch (UnauthorizedAccessException e)
            {
                return StatusCode(403, e.Message);
            }
            catch (BeltaroException beltaroException)
            {
                // BeltaroException supplies both the status code and the error body, so the HTTP
                // status depends on the exception.
                return StatusCode(beltaroException.GetStatusCode(), beltaroException.GetErrorObject());
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpPost("ChaveValida")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(403)]
        public ActionResult<ChaveValidaModel> ChaveValida(ChaveValidaRequest chave)
        {
            try
            {
                // Data is converted with ToDateTime before the call, so a bad date throws here and
                // ends in the 400 branch.
                return Ok(chaveMelveLinModulo.ChaveValida(
                    chave.CNPJ,
                    chave.Chave,
                    chave.Data.ToDateTime(),
                    chave.NumeroFiliais));
            }
            catch (UnauthorizedAccessException e)
            {
                return Forbid(e.Message);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpGet("LicencaValida/{cnpj}/{chave}")]
        public ActionResult<int> LicencaValida(string cnpj, string chave)
        {
            try
            {
                // cnpj and chave come straight from the route segments and are passed to the
                // module as strings.
                return Ok(chaveMelveLinModulo.LicencaValida(cnpj, chave));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }
    }
}
