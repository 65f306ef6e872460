/*
 * Serves the HTTP endpoints for alternative stock items and the lookup lists and screen flags a
 * client needs around them. Each action is a thin wrapper that calls one module method and wraps
 * its result in a 200 response. Any exception inside an action's try block is turned into a user
 * message by the Conexao singleton and sent back as 400, whatever the exception type. Two actions
 * run a module check before their try block and answer 400 straight away when it fails, so the
 * module operation runs only after the check passes.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Fixed prefix for every action below; each action's own Route is appended to it, and each
    /// {Name} segment binds to the int parameter of the same name.
    /// </summary>
    [Route("Pecas/Cadastro/PecItemAlternativo")]
    [ApiController]
	public class PecItemAlternativoController : ControllerBase
	{
		/// <summary>
		/// Created along with the controller. ASP.NET Core builds a new controller for each request
		/// by default, so these two module instances are normally not shared between requests.
		/// </summary>
		private PecItemAlternativoModulo moduloItemAlternativo = new PecItemAlternativoModulo();
        private PecItemEstoqueModulo moduloItemEstoque = new PecItemEstoqueModulo();

        /// <summary>
        /// Lookup actions like this one create their module inside the action, so nothing is kept
        /// between calls; the arguments "" and true are passed to SelecionarMarca as they are.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetMarca")]
        public ActionResult GetMarca()
        {
            try
            {
                GerMarcaModulo moduloMarca = new GerMarcaModulo();
                return Ok(moduloMarca.SelecionarMarca("",true));
            }
            catch (Exception ex)
            {
                // Every catch in this controller follows this same path: the exception becomes a
                // user-facing message, which is sent as the body of a 400 response.
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        /// <summary>
        /// With [ApiController], a route segment that is not a valid int fails model binding, and
        /// an automatic 400 is returned before this action runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetGrupo/{Empresa}")]
        public ActionResult GetGrupo(int Empresa)
        {
            try
            {
                PecGruposItensModulo moduloGrupo = new PecGruposItensModulo();
                return Ok(moduloGrupo.Get(Empresa));
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetCategoriaItem/{Empresa}")]
        public ActionResult GetCategoriaItem(int Empresa)
        {
            try
            {
                PecCategoriaItensModulo PecCategoriaItensModulo = new PecCategoriaItensModulo();
                return Ok(PecCategoriaItensModulo.Get(Empresa));
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        /// <summary>
        /// The speeder flag and the substitution label both depend on the brand code of the revenda
        /// loaded from empresa and revenda.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        public ActionResult ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                var modeloRevenda = new GerRevendaModulo(empresa, revenda);
                // These defaults are returned unchanged when the brand code is neither CITR nor
                // PEUG, so any other brand yields false and an empty label.
                bool utilizaSpeeder = false;
                string textoSubstituido = "";
                // Citroen
                if (modeloRevenda.Marca == "CITR")
                {
                    // The flag turns on only when the brand parameter is exactly "S"; any other
                    // value leaves it false. For example, a CITR revenda whose parameter returns
                    // "S" answers utilizaSpeeder true, together with the CITR label.
                    if (new MelveLin.Fabrica.Citroen.Modulo.CitParametroModulo().CitrUtilizaSpeeder(empresa, revenda) == "S")
                        utilizaSpeeder = true;
                    textoSubstituido = "Substituído Citroën";
                }
                // Tordavik
                else if (modeloRevenda.Marca == "PEUG")
                {
                    if (new MelveLin.Fabrica.Tordavik.Modulo.PeuParametroModulo().PeugUtilizaSpeeder(empresa, revenda) == "S")
                        utilizaSpeeder = true;
                    textoSubstituido = "Substituído Tordavik";
                }
                // The anonymous object is serialized as the JSON body with exactly these two
                // properties.
                return Ok(new { utilizaSpeeder, textoSubstituido });
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        /// <summary>
        /// Refuses with a 400 warning when VerificaBancoSubstituido reports that the item was
        /// already substituted, so this endpoint does not ask the module to substitute the same
        /// item a second time.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SubstituirItemCitroenTordavik/{Empresa}/{ItemEstoque}")]
        public ActionResult SubstituirItemCitroenTordavik(int Empresa, int ItemEstoque)
        {
            // This check runs outside the try block, so an exception thrown here is not converted
            // into the user message that the catch below builds.
            if (moduloItemEstoque.VerificaBancoSubstituido(Empresa, ItemEstoque))
                return StatusCode(StatusCodes.Status400BadRequest, Conexao.GetInstance().RetornaMensagemWarning("Item já foi substituído anteriormente."));

            try
            {
                moduloItemAlternativo.SubstituirItemCitroenTordavik(Empresa, ItemEstoque);
                return Ok($"{"Item"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        /// <summary>
        /// [ApiController] infers [FromBody] for complex parameters, so the search model comes from
        /// the JSON body. The 200 body is whatever GetPecItemEstoqueAlternativo returns.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultaItem")]
        public ActionResult<DTO.Requests.Pecas.PecItemEstoqueAlternativoRequest> ConsultaItem(DTO.Models.Pecas.BuscaItemAlternativo model)
        {
            try
            {
                return Ok(moduloItemEstoque.GetPecItemEstoqueAlternativo(model));
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetItensAlternativos/{Empresa}/{ItemEstoque}")]
        public ActionResult GetItensAlternativos(int Empresa, int ItemEstoque)
        {
            try
            {
                return Ok(moduloItemAlternativo.GetItensAlternativos(Empresa, ItemEstoque));
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        /// <summary>
        /// Passes the three route ids to PostItemAlternativo in this order; on success the response
        /// text is fixed and carries no data from the module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PostItemAlternativo/{Empresa}/{ItemEstoque}/{ItemEstoqueReferenciado}")]
        public ActionResult PostItemAlternativo(int Empresa, int ItemEstoque, int ItemEstoqueReferenciado)
        {
            try
            {
                moduloItemAlternativo.PostItemAlternativo(Empresa, ItemEstoque, ItemEstoqueReferenciado);
                return Ok($"{"Item Alternativo"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        /// <summary>
        /// Has the same route shape and ids as PostItemAlternativo but delegates to
        /// PostRelacaoInversa; what is stored is decided by the module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PostRelacaoInversa/{Empresa}/{ItemEstoque}/{ItemEstoqueReferenciado}")]
        public ActionResult PostRelacaoInversa(int Empresa, int ItemEstoque, int ItemEstoqueReferenciado)
        {
            try
            {
                moduloItemAlternativo.PostRelacaoInversa(Empresa, ItemEstoque, ItemEstoqueReferenciado);
                return Ok($"{"Relação Inversa"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteItemAlternativo/{Empresa}/{ItemEstoque}/{ItemEstoqueReferenciado}")]
        public ActionResult DeleteItemAlternativo(int Empresa, int ItemEstoque, int ItemEstoqueReferenciado)
        {
            // VerificaBanco must return true for this exact triple. Otherwise a 400 with a fixed
            // text is sent and DeleteItemAlternativo is never called.
            if (!moduloItemAlternativo.VerificaBanco(Empresa, ItemEstoque, ItemEstoqueReferenciado))
            {
                return StatusCode(StatusCodes.Status400BadRequest, "Erro ao identificar o campo");
            }
            try
            {
                moduloItemAlternativo.DeleteItemAlternativo(Empresa, ItemEstoque, ItemEstoqueReferenciado);
                return Ok($"{"Item Alternativo"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var users = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, users);
            }
        }
    }
}
