/*
 * Exposes HTTP endpoints for problem registry records and for diagnosis kits, including their
 * parts and services. Each action passes the bound request body or route values to one of the two
 * module fields and returns the module's result with a 200. Any exception is caught and passed to
 * ExceptionManager.RetornaMensagemDeErro, whose status code (500 when absent) and value become the
 * response. ASP.NET Core builds a new controller for each request by default, so each request gets
 * new module instances and no state is shared between calls.
 */
using MelveLin.Application.Oficina.Modulo.Cadastro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina.Cadastro;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Application;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// Action routes are appended to this prefix, e.g. POST
    /// Oficina/Cadastros/MntDiagnostico/GravarKitDiagnostico. [ApiController] binds complex
    /// parameters from the JSON body and answers invalid model state with an automatic 400 before
    /// any action runs.
    /// </summary>
    [Route("Oficina/Cadastros/MntDiagnostico")]
    [ApiController]
    public class MntDiagnosticoController : ControllerBase
    {
        /// <summary>
        /// Set by a field initializer when the controller is constructed; every endpoint except
        /// SelRegistroDiagnosticoKit delegates to it.
        /// </summary>
        private readonly MntDiagnosticoModulo mntDiagnosticoModulo = new MntDiagnosticoModulo();
        /// <summary>
        /// Used only by SelRegistroDiagnosticoKit.
        /// </summary>
        private readonly PecKitModulo pecKitModulo= new PecKitModulo();

        #region SelRegistro
        /// <summary>
        /// Buscar o registro de Localização de Problema para SelRegistro.
        /// </summary>
        [HttpPost, Route("SelRegistroLocalizacaoProblema")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroLocalizacaoProblema(SelRegistroLocalizacaoProblemaRequest pFiltro)
        {
            try
            {
                // The fixed false second argument is passed through unchanged; its effect is
                // decided inside the module.
                var response = mntDiagnosticoModulo.SelRegistroLocalizacaoProblema(pFiltro, false);
                return Ok(response);
            }
            catch (Exception e)
            {
                // The helper turns the exception into a result whose StatusCode may be null. For
                // example, a mapping with StatusCode 412 is returned as 412 with its Value as the
                // body, and a null StatusCode falls back to 500.
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Buscar o resgistro de Diagnóstico de Kit para SelRegistro.
        /// </summary>
        [HttpPost, Route("SelRegistroDiagnosticoKit")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroDiagnosticoKit(SelRegistroBaseModel pFiltro)
        {
            try
            {
                // Uses the kit module rather than the diagnosis module and takes only the base
                // SelRegistro filter.
                var response = pecKitModulo.SelRegistroDiagnosticoKit(pFiltro);
                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        #endregion

        /// <summary>
        /// Busca a relação de serviço e modelo de veículo para filtro do diagnóstico.
        /// </summary>
        [HttpPost, Route("SelRegistroModelosVeiculoServico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroModelosVeiculoServico(ObterSelRegistroModelosVeiculoServicoRequestModel pFiltro)
        {
            try
            {
                // The module's result is serialized as returned, so its shape is whatever
                // ObterSelRegistroModelosVeiculoServico builds.
                var response = mntDiagnosticoModulo.ObterSelRegistroModelosVeiculoServico(pFiltro);
                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Consulta registros problemas filtrados pelos modelos.
        /// </summary>
        [HttpPost, Route("ConsultaOfiRegistroProblema")]
        [ProducesResponseType(typeof(List<OfiRegistroProblemaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ConsultaOfiRegistroProblema(ConsultaOfiRegistroProblema pFiltro)
        {
            try
            {
                // The module applies the model filter carried in pFiltro, and its list result is
                // sent unchanged.
                var response = mntDiagnosticoModulo.ConsultaOfiRegistroProblema(pFiltro);
                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Consulta os dados do registro problema por codigo.
        /// </summary>
        [HttpPost, Route("ObterOfiRegistroProblema")]
        [ProducesResponseType(typeof(OfiRegistroProblemaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterOfiRegistroProblema(ObterOfiRegistroProblemaRequestModel pFiltro)
        {
            try
            {
                // Looks up a single problem record by the code in the request model; the
                // controller does not check for a null result.
                var response = mntDiagnosticoModulo.ObterOfiRegistroProblema(pFiltro);
                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Returns the services linked to a kit for the diagnosis screen, as built by the module.
        /// </summary>
        [HttpPost, Route("ObterListaKitServicoDiagnostico")]
        [ProducesResponseType(typeof(List<ObterListaKitServicoDiagnosticoResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterListaKitServicoDiagnostico(ObterListaKitServicoDiagnosticoRequestModel pFiltro)
        {
            try
            {
                var response = mntDiagnosticoModulo.ObterListaKitServicoDiagnostico(pFiltro);
                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Returns the parts linked to a kit for the diagnosis screen, as built by the module.
        /// </summary>
        [HttpPost, Route("ObterListaKitPecasDiagnostico")]
        [ProducesResponseType(typeof(List<ObterListaKitPecasDiagnosticoResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterListaKitPecasDiagnostico(ObterListaKitPecasDiagnosticoRequestModel pFiltro)
        {
            try
            {
                var response = mntDiagnosticoModulo.ObterListaKitPecasDiagnostico(pFiltro);
                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        [HttpPost, Route("GravarKitDiagnostico")]
        [ProducesResponseType(typeof(GravarKitDiagnosticoResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult GravarKitDiagnostico(GravarKitDiagnosticoRequestModel pFiltro)
        {
            // Created before the try block but used only when the save succeeds; on failure the
            // body comes from the exception manager.
            GravarKitDiagnosticoResponse response = new GravarKitDiagnosticoResponse();

            try
            {
                // The message is set only after the save returns without throwing, so the success
                // text never comes with a failed save.
                response.Kit = mntDiagnosticoModulo.GravarKitDiagnostico(pFiltro);
                // The success text is fixed and does not depend on what the module returned in
                // Kit.
                response.Mensagem = "Kit salvo com sucesso!!!";

                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        [HttpPost, Route("BuscaDadosKit")]
        [ProducesResponseType(typeof(PecKitModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult BuscaDadosKit(BuscaDadosKitRequestModel pFiltro)
        {
            try
            {
                // Takes the kit identifiers from the request body and returns the kit data as the
                // module builds it.
                var response = mntDiagnosticoModulo.BuscaDadosKit(pFiltro);

                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        [HttpPost, Route("SalvarDiagnosticoRegistroProblema")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SalvarDiagnosticoRegistroProblema(SalvarDiagnosticoRegistroProblemaRequestModel pFiltro)
        {
            try
            {
                // Whatever the module returns becomes the 200 body; the attribute documents it as
                // a string.
                var response = mntDiagnosticoModulo.SalvarDiagnosticoRegistroProblema(pFiltro);

                return Ok(response);
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// empresa and problema bind from the path as ints. A non-numeric segment causes a
        /// model-state error, which [ApiController] turns into a 400. The 208 and 503 codes listed
        /// below can only come from the catch path, because the try path always returns 200.
        /// </summary>
        [HttpDelete, Route("DeletarRegistroProblema/{empresa}/{problema}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> DeletarRegistroProblema(int empresa, int problema)
        {
            try
            {
                // Arguments follow the route order: company first, then problem code.
                var response = mntDiagnosticoModulo.DeleteOfiRegistroProblema(empresa, problema);
                return Ok(response);

            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }
        /// <summary>
        /// Deletes through POST with a body model instead of route values, unlike
        /// DeleteServicosKit.
        /// </summary>
        [HttpPost, Route("DeleteDiagnosticoPecasKit")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult DeleteDiagnosticoPecasKit(PecPecasKitBaseModel filtro)
        {
            try
            {
                bool deletado = mntDiagnosticoModulo.DeleteDiagnosticoPecasKit(filtro);
                // Both branches return 200, so a client tells success from not-found only by the
                // message text. For example, if ItemEstoque is 123 and no row is removed, the body
                // is "Não foi possível excluir a Peça [123]. Item não encontrado."
                if (deletado)
                {
                    // The interpolated {"Peça"} is a constant literal, so this message never
                    // changes.
                    return Ok($"{"Peça"} excluído(s) com sucesso!");
                }
                else
                {
                    return Ok($"Não foi possível excluir a Peça [{filtro.ItemEstoque}]. Item não encontrado.");
                }
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Same success and not-found pattern as DeleteDiagnosticoPecasKit, but with
        /// DeletePecasKitModel and the module's DeletePecasKit.
        /// </summary>
        [HttpPost, Route("DeletePecasKit")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult DeletePecasKit(DeletePecasKitModel filtro)
        {
            try
            {
                bool deletado = mntDiagnosticoModulo.DeletePecasKit(filtro);
                // A false result still produces 200, with the item's ItemEstoque in the message.
                if (deletado)
                {
                    return Ok($"{"Peça"} excluído(s) com sucesso!");
                }
                else
                {
                    return Ok($"Não foi possível excluir a Peça [{filtro.ItemEstoque}]. Item não encontrado.");
                }
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// The path segments map in order to company, kit and service. For example, DELETE
        /// .../DeleteServicosKit/1/20/300 asks the module to remove service 300 from kit 20 of
        /// company 1.
        /// </summary>
        [HttpDelete, Route("DeleteServicosKit/{Empresa}/{Kit}/{Servico}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult DeleteServicosKit(int Empresa, int Kit, int Servico)
        {
            try
            {
                bool deletado = mntDiagnosticoModulo.DeletePecKitServico(Empresa, Kit, Servico);
                // A false result still returns 200, naming the route's Servico value in the
                // not-found text.
                if (deletado)
                {
                    return Ok($"{"Serviço"} excluído(s) com sucesso!");
                }
                else
                {
                    return Ok($"Não foi possível excluir o Serviço [{Servico}]. Serviço não encontrado.");
                }
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// The whole list is passed to the module in a single call.
        /// </summary>
        [HttpPost, Route("IncluiListaKitServico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult IncluiListaKitServico(List<PecKitServicoModel> model)
        {
            try
            {
                mntDiagnosticoModulo.IncluiListaKitServico(model);
                // The success text is fixed and does not depend on how many services the list
                // held.
                return Ok($"{"Serviço"} inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Adds a single part model; only an exception from the module changes the fixed success
        /// reply.
        /// </summary>
        [HttpPost, Route("IncluiPecasKit")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult IncluiPecasKit(PecPecasKitModel model)
        {
            try
            {
                mntDiagnosticoModulo.IncluiPecasKit(model);
                return Ok($"{"Peça"} inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Atualiza os dados da peça do kit.
        /// </summary>
        [HttpPost, Route("AtualizaPecaKit")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaPecaKit(AtualizaPecaKitRequest pFiltro)
        {
            try
            {
                // The module returns nothing here, so finishing without an exception is treated as
                // success.
                mntDiagnosticoModulo.AtualizaPecaKit(pFiltro);
                // The message is fixed and does not echo any field of the updated part.
                return Ok($"{"Peça do kit"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }

        /// <summary>
        /// Atualiza os dados do serviço do kit.
        /// </summary>
        [HttpPost, Route("AtualizaServicoKit")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaServicoKit(AtualizaServicoKitRequest pFiltro)
        {
            try
            {
                // As with AtualizaPecaKit, only an exception from the module keeps the success
                // message from being sent.
                mntDiagnosticoModulo.AtualizaServicoKit(pFiltro);
                return Ok($"{"Serviço do kit"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                var errorResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(errorResult.StatusCode ?? 500, errorResult.Value);
            }
        }
    }
}
