/*
 * Exposes HTTP endpoints for keeping warranty requests (SG) tied to a service order. They cover
 * the header record and its child sets of defects, items, services, additional fields, texts and
 * replacement parts, plus lookups used by the maintenance screen. Each action passes its route,
 * query or body values unchanged to a module object held in a field, then wraps the module's
 * result in Ok. Child records are keyed by Empresa, Revenda and NroOs plus Linha and/or Sequencia,
 * as the delete routes spell out. Any exception becomes the status and body of the ObjectResult
 * built by ExceptionManager.RetornaMensagemDeErro, or 500 when that result carries no status.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// This template is the prefix of every action path, so deleting a defect is DELETE
    /// Fabrica/RENNOTIA/RennotiaSg/ExcluiRegistroSgDefeito/1/5/300/2. ApiController makes complex
    /// parameters bind from the JSON body and simple ones from the route or query string. It also
    /// answers 400 by itself when binding fails, for example when an int segment such as NroOs
    /// holds letters, so the action body never runs in that case.
    /// </summary>
    [Route("Fabrica/RENNOTIA/RennotiaSg")]
    [ApiController]
    public class RennotiaMntSolicitacaoGarantiaController : ControllerBase
    {
        #region Cabeçalho de relação
        /// <summary>
        /// Carrega lista de todas a capas de solicitação de garantia importadas
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [HttpGet("ListaSgCapa/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<RennotiaSgCapaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaSgCapaModel>> ListaRegistrosRennotiaSgCapa(int Empresa,
                int Revenda)
        {
            // Only Empresa and Revenda narrow this list; unlike the child lists there is no NroOs
            // segment. The trailing null is passed as the module's last argument, as in most
            // module calls in this controller.
            try
            {
                // Ok sends the module's list with status 200. With the default output formatters,
                // a null result from the module would go out as 204 No Content rather than 200
                // with a body.
                return Ok(moduloSgCapa.ObterListaRennotiaSgCapa(Empresa, Revenda, null));
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the module call lands here instead of escaping the
                // action. RetornaMensagemDeErro turns it into an ObjectResult that carries both
                // the status code and the value to send.
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) covers an ObjectResult with no status set. If
                // RetornaMensagemDeErro returns status 412 with a message string, the client gets
                // 412 and that string; if StatusCode is null, the same Value goes out with 500.
                // The ProducesResponseType entries above only describe these cases for API
                // documentation and do not limit what is returned.
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Reading one header uses POST rather than GET because the key arrives as a
        /// RennotiaSgCapaBaseModel in the JSON body. The route has no segments, so every
        /// identifying field must be sent in that body.
        /// </summary>
        [HttpPost("ObtemRegistroSgCapa")]
        [ProducesResponseType(typeof(RennotiaSgCapaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaSgCapaModel> ObtemRegistroRennotiaSgCapa(RennotiaSgCapaBaseModel Identificador)
        {
            try
            {
                // The identifier object is passed through as bound. Which of its fields form the
                // key, and what happens when no row matches, is decided inside
                // ObterRegistroRennotiaSgCapa, not here.
                return Ok(moduloSgCapa.ObterRegistroRennotiaSgCapa(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Cria registro de Solicitação de garantia (SG)
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns></returns>
        [HttpPost("CriaRegistroSgCapa")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaSgCapa(RennotiaSgCapaModel Registro)
        {
            try
            {
                // Creation returns a string from the module, sent back as the 200 body. The
                // controller does not inspect or change it, so its content is whatever
                // CriaRegistroRennotiaSgCapa produces.
                return Ok(moduloSgCapa.CriaRegistroRennotiaSgCapa(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Atualiza registro de Solicitação de garantia (SG)
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns></returns>
        [HttpPut("AlteraRegistroSgCapa")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaSgCapa(RennotiaSgCapaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body has two parts, passed in this order: NovosDadosRegistro with the
                // new values, then IdentificadorRegistro locating the row to change. Both are of
                // compatible model types, so swapping the two arguments would still compile while
                // updating the wrong data.
                return Ok(moduloSgCapa.AlteraRegistroRennotiaSgCapa(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Exclui registro de Solicitação de garantia (SG)
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="NroOs"></param>
        /// <returns></returns>
        [HttpDelete("ExcluiRegistroSgCapa/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaSgCapa(int Empresa, int Revenda, int NroOs)
        {
            try
            {
                // The header is deleted by the three-part key Empresa, Revenda, NroOs taken from
                // the route, forwarded in template order before the trailing null. Whether child
                // rows of the same order are touched is left to the module; this action makes one
                // call only.
                return Ok(moduloSgCapa.ExcluiRegistroRennotiaSgCapa(Empresa, Revenda, NroOs, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Defeitos Declarados em relação às OS
        /// <summary>
        /// Child lists are scoped to one order. All three values are required route segments, so a
        /// request that leaves out NroOs matches no action and routing answers 404.
        /// </summary>
        [HttpGet("ListaSgDefeito/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(List<RennotiaSgDefeitoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaSgDefeitoModel>> ListaRegistrosRennotiaSgDefeito(int Empresa,
                int Revenda, int NroOs)
        {
            try
            {
                // Each child section uses its own module field, here moduloSgDefeito, with the
                // same list, read, create, update and delete pattern as the header section.
                return Ok(moduloSgDefeito.ObterListaRennotiaSgDefeito(Empresa, Revenda, NroOs, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// As with the header lookup, this key comes in the JSON body. The delete action below
        /// addresses the same kind of record through the route segments Empresa, Revenda, NroOs and
        /// Linha.
        /// </summary>
        [HttpPost("ObtemRegistroSgDefeito")]
        [ProducesResponseType(typeof(RennotiaSgDefeitoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaSgDefeitoModel> ObtemRegistroRennotiaSgDefeito(RennotiaSgDefeitoBaseModel Identificador)
        {
            try
            {
                // The body object goes to the module unchanged, followed by null as the last
                // argument.
                return Ok(moduloSgDefeito.ObterRegistroRennotiaSgDefeito(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The new defect arrives whole as a RennotiaSgDefeitoModel. The controller fills no key
        /// fields itself, so Linha and the order key are whatever the client sent or whatever the
        /// module assigns.
        /// </summary>
        [HttpPost("CriaRegistroSgDefeito")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaSgDefeito(RennotiaSgDefeitoModel Registro)
        {
            try
            {
                // The module's string result becomes the 200 body without any check here.
                return Ok(moduloSgDefeito.CriaRegistroRennotiaSgDefeito(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The update uses the same two-part body as the header update: new data first, identifier
        /// second.
        /// </summary>
        [HttpPut("AlteraRegistroSgDefeito")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaSgDefeito(RennotiaSgDefeitoEstruturaUpdateModel Registro)
        {
            try
            {
                // Argument order follows the module signature: NovosDadosRegistro, then
                // IdentificadorRegistro, then null.
                return Ok(moduloSgDefeito.AlteraRegistroRennotiaSgDefeito(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        [HttpDelete("ExcluiRegistroSgDefeito/{Empresa}/{Revenda}/{NroOs}/{Linha}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaSgDefeito(int Empresa, int Revenda, int NroOs, int Linha)
        {
            try
            {
                // All route values are ints and are forwarded by position in template order.
                // Reordering the template segments without reordering these arguments would
                // compile and quietly swap key fields.
                return Ok(moduloSgDefeito.ExcluiRegistroRennotiaSgDefeito(Empresa, Revenda, NroOs, Linha, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Itens declarados em relação às OS
        /// <summary>
        /// Items are listed per order, using the same three-part key as the defect and service
        /// lists.
        /// </summary>
        [HttpGet("ListaSgItem/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(List<RennotiaSgItemModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaSgItemModel>> ListaRegistrosRennotiaSgItem(int Empresa,
                int Revenda, int NroOs)
        {
            try
            {
                // The call goes to moduloSgItem with the order key and a trailing null; the
                // module's list becomes the 200 body.
                return Ok(moduloSgItem.ObterListaRennotiaSgItem(Empresa, Revenda, NroOs, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The single-item key is read from the JSON body as a RennotiaSgItemBaseModel, so a GET
        /// with route values would not reach this action.
        /// </summary>
        [HttpPost("ObtemRegistroSgItem")]
        [ProducesResponseType(typeof(RennotiaSgItemModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaSgItemModel> ObtemRegistroRennotiaSgItem(RennotiaSgItemBaseModel Identificador)
        {
            try
            {
                return Ok(moduloSgItem.ObterRegistroRennotiaSgItem(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The item to create is posted whole; any key fields or sequence numbering come from the
        /// body or from the module.
        /// </summary>
        [HttpPost("CriaRegistroSgItem")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaSgItem(RennotiaSgItemModel Registro)
        {
            try
            {
                // The module's returned string is the 200 body.
                return Ok(moduloSgItem.CriaRegistroRennotiaSgItem(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Item updates take the same two-part body shape as the other sections.
        /// </summary>
        [HttpPut("AlteraRegistroSgItem")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaSgItem(RennotiaSgItemEstruturaUpdateModel Registro)
        {
            try
            {
                // New data first, identifier second, matching the module's parameter order.
                return Ok(moduloSgItem.AlteraRegistroRennotiaSgItem(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        [HttpDelete("ExcluiRegistroSgItem/{Empresa}/{Revenda}/{NroOs}/{Linha}/{Sequencia}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaSgItem(int Empresa, int Revenda, int NroOs, int Linha, int Sequencia)
        {
            try
            {
                // The five ints go to the module in the same order as the route template, followed
                // by null.
                return Ok(moduloSgItem.ExcluiRegistroRennotiaSgItem(Empresa, Revenda, NroOs, Linha, Sequencia, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Serviços declarados em relação às OS
        /// <summary>
        /// Carrega relação de registros de serviços relacionados a uma OS no retorno de SG
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="NroOs"></param>
        /// <returns></returns>
        [HttpGet("ListaSgServico/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(List<RennotiaSgServicoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaSgServicoModel>> ListaRegistrosRennotiaSgServico(int Empresa,
                int Revenda, int NroOs)
        {
            try
            {
                // Services use the order key only; Linha and Sequencia are not part of the list
                // route, so every service row the module finds for NroOs comes back.
                return Ok(moduloSgServico.ObterListaRennotiaSgServico(Empresa, Revenda, NroOs, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The service lookup key travels in the JSON body, like the other Obtem actions.
        /// </summary>
        [HttpPost("ObtemRegistroSgServico")]
        [ProducesResponseType(typeof(RennotiaSgServicoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaSgServicoModel> ObtemRegistroRennotiaSgServico(RennotiaSgServicoBaseModel Identificador)
        {
            try
            {
                return Ok(moduloSgServico.ObterRegistroRennotiaSgServico(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The service record is posted whole and passed on as bound.
        /// </summary>
        [HttpPost("CriaRegistroSgServico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaSgServico(RennotiaSgServicoModel Registro)
        {
            try
            {
                return Ok(moduloSgServico.CriaRegistroRennotiaSgServico(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Service updates use the two-part body: the new values and the identifier of the row they
        /// replace.
        /// </summary>
        [HttpPut("AlteraRegistroSgServico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaSgServico(RennotiaSgServicoEstruturaUpdateModel Registro)
        {
            try
            {
                // Passed as NovosDadosRegistro, IdentificadorRegistro, null.
                return Ok(moduloSgServico.AlteraRegistroRennotiaSgServico(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Like items, services are keyed down to Linha and Sequencia, so deleting one needs all
        /// five route segments.
        /// </summary>
        [HttpDelete("ExcluiRegistroSgServico/{Empresa}/{Revenda}/{NroOs}/{Linha}/{Sequencia}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaSgServico(int Empresa, int Revenda, int NroOs, int Linha, int Sequencia)
        {
            try
            {
                // Positional order of the five ints must match the template because none are named
                // at the call.
                return Ok(moduloSgServico.ExcluiRegistroRennotiaSgServico(Empresa, Revenda, NroOs, Linha, Sequencia, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Campos adicionais na SG
        /// <summary>
        /// Additional fields are listed per order with the three-part key.
        /// </summary>
        [HttpGet("ListaSgAdicional/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(List<RennotiaSgAdicionalModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaSgAdicionalModel>> ListaRegistrosRennotiaSgAdicional(int Empresa,
                int Revenda, int NroOs)
        {
            try
            {
                // The call goes to moduloSgAdicional with the key and a trailing null.
                return Ok(moduloSgAdicional.ObterListaRennotiaSgAdicional(Empresa, Revenda, NroOs, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The body carries the key of one additional-field row.
        /// </summary>
        [HttpPost("ObtemRegistroSgAdicional")]
        [ProducesResponseType(typeof(RennotiaSgAdicionalModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaSgAdicionalModel> ObtemRegistroRennotiaSgAdicional(RennotiaSgAdicionalBaseModel Identificador)
        {
            try
            {
                return Ok(moduloSgAdicional.ObterRegistroRennotiaSgAdicional(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Creation posts the full row and returns the module's string.
        /// </summary>
        [HttpPost("CriaRegistroSgAdicional")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaSgAdicional(RennotiaSgAdicionalModel Registro)
        {
            try
            {
                return Ok(moduloSgAdicional.CriaRegistroRennotiaSgAdicional(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Same update shape as every other child section here.
        /// </summary>
        [HttpPut("AlteraRegistroSgAdicional")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaSgAdicional(RennotiaSgAdicionalEstruturaUpdateModel Registro)
        {
            try
            {
                // New data, then identifier, then null.
                return Ok(moduloSgAdicional.AlteraRegistroRennotiaSgAdicional(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Additional fields share the five-part key of items and services: order, Linha and
        /// Sequencia.
        /// </summary>
        [HttpDelete("ExcluiRegistroSgAdicional/{Empresa}/{Revenda}/{NroOs}/{Linha}/{Sequencia}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaSgAdicional(int Empresa, int Revenda, int NroOs, int Linha, int Sequencia)
        {
            try
            {
                // The route values are forwarded by position, so template and call order must stay
                // aligned.
                return Ok(moduloSgAdicional.ExcluiRegistroRennotiaSgAdicional(Empresa, Revenda, NroOs, Linha, Sequencia, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Textos adicionais na SG
        /// <summary>
        /// Texts are listed per order with the three-part key.
        /// </summary>
        [HttpGet("ListaSgTexto/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(List<RennotiaSgTextoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaSgTextoModel>> ListaRegistrosRennotiaSgTexto(int Empresa,
                int Revenda, int NroOs)
        {
            try
            {
                // The call goes to moduloSgTexto with the key and a trailing null.
                return Ok(moduloSgTexto.ObterListaRennotiaSgTexto(Empresa, Revenda, NroOs, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The key of one text row comes in the JSON body.
        /// </summary>
        [HttpPost("ObtemRegistroSgTexto")]
        [ProducesResponseType(typeof(RennotiaSgTextoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaSgTextoModel> ObtemRegistroRennotiaSgTexto(RennotiaSgTextoBaseModel Identificador)
        {
            try
            {
                return Ok(moduloSgTexto.ObterRegistroRennotiaSgTexto(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The text row is posted whole and passed on unchanged.
        /// </summary>
        [HttpPost("CriaRegistroSgTexto")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaSgTexto(RennotiaSgTextoModel Registro)
        {
            try
            {
                return Ok(moduloSgTexto.CriaRegistroRennotiaSgTexto(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Text updates take the two-part body.
        /// </summary>
        [HttpPut("AlteraRegistroSgTexto")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaSgTexto(RennotiaSgTextoEstruturaUpdateModel Registro)
        {
            try
            {
                // Passed in the module's order: new data, identifier, null.
                return Ok(moduloSgTexto.AlteraRegistroRennotiaSgTexto(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Texts skip Linha, so the key is Empresa, Revenda, NroOs and Sequencia. For example,
        /// /1/5/300/3 targets text 3 of order 300 directly, unlike items and services, which need a
        /// line as well.
        /// </summary>
        [HttpDelete("ExcluiRegistroSgTexto/{Empresa}/{Revenda}/{NroOs}/{Sequencia}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaSgTexto(int Empresa, int Revenda, int NroOs, int Sequencia)
        {
            try
            {
                // Four ints are forwarded by position, so this call has one fewer argument than
                // the item and service deletes.
                return Ok(moduloSgTexto.ExcluiRegistroRennotiaSgTexto(Empresa, Revenda, NroOs, Sequencia, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Itens substituídos na SG da própria OS pós estoque
        /// <summary>
        /// Replacement parts are listed per order with the three-part key.
        /// </summary>
        [HttpGet("ListaSgPecaReposicao/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(typeof(List<RennotiaSgPecaReposicaoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaSgPecaReposicaoModel>> ListaRegistrosRennotiaSgPecaReposicao(int Empresa,
                int Revenda, int NroOs)
        {
            try
            {
                // The call goes to moduloSgPecaReposicao with the key and a trailing null.
                return Ok(moduloSgPecaReposicao.ObterListaRennotiaSgPecaReposicao(Empresa, Revenda, NroOs, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The key of one replacement-part row comes in the JSON body.
        /// </summary>
        [HttpPost("ObtemRegistroSgPecaReposicao")]
        [ProducesResponseType(typeof(RennotiaSgPecaReposicaoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaSgPecaReposicaoModel> ObtemRegistroRennotiaSgPecaReposicao(RennotiaSgPecaReposicaoBaseModel Identificador)
        {
            try
            {
                return Ok(moduloSgPecaReposicao.ObterRegistroRennotiaSgPecaReposicao(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// The replacement-part row is posted whole; the module's string is the 200 body.
        /// </summary>
        [HttpPost("CriaRegistroSgPecaReposicao")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaSgPecaReposicao(RennotiaSgPecaReposicaoModel Registro)
        {
            try
            {
                return Ok(moduloSgPecaReposicao.CriaRegistroRennotiaSgPecaReposicao(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Same two-part update body as the other sections.
        /// </summary>
        [HttpPut("AlteraRegistroSgPecaReposicao")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaSgPecaReposicao(RennotiaSgPecaReposicaoEstruturaUpdateModel Registro)
        {
            try
            {
                // New data, then identifier, then null.
                return Ok(moduloSgPecaReposicao.AlteraRegistroRennotiaSgPecaReposicao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        [HttpDelete("ExcluiRegistroSgPecaReposicao/{Empresa}/{Revenda}/{NroOs}/{Linha}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaSgPecaReposicao(int Empresa, int Revenda, int NroOs, int Linha)
        {
            try
            {
                // The four route ints are forwarded in template order.
                return Ok(moduloSgPecaReposicao.ExcluiRegistroRennotiaSgPecaReposicao(Empresa, Revenda, NroOs, Linha, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Módulo de inicialização e atualização na tabela temporaria de pecas Atualizadas
        /// <summary>
        /// Carrega os dados da interface de MNTSG
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [HttpGet("InicializaMntSG")]
        [ProducesResponseType(typeof(InicializaMntSGModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<InicializaMntSGModel> InicializaMntSGModel(int Empresa, int Revenda)
        {
            // Empresa and Revenda are not in the route template, so they bind from the query
            // string, as in InicializaMntSG?Empresa=1&Revenda=5. A missing value leaves the int at
            // 0 instead of failing binding, and that 0 is what gets passed on.
            try
            {
                // This call goes to the type RennotiaMntSolicitacaoGarantia, not to the per-request
                // instance in rennotiaMntSolicitacaoGarantia, so it is a static member.
                return Ok(RennotiaMntSolicitacaoGarantia.InicializaMntSG(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // The same exception translation as every other action applies here.
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // 503 is declared only on a few actions such as this one. The catch is identical
                // everywhere, so a 503 reaches the client only when RetornaMensagemDeErro sets
                // that status.
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Consulta Mnt solicitação de garantia
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("ConsultaMntSG")]
        [ProducesResponseType(typeof(List<ConsultaSGResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaSGResponse>> ConsultaPecItemEstoquePreAtualiza(ConsultaSGRequest request)
        {
            try
            {
                // The URL is ConsultaMntSG from the attribute, not the C# method name, so renaming
                // the method does not affect clients. The request from the body goes to the
                // rennotiaMntSolicitacaoGarantia field without a trailing null argument.
                return Ok(rennotiaMntSolicitacaoGarantia.ConsultaMntSG(request));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Consulta Mnt solicitação de garantia
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="NroOs"></param>
        /// <param name="NroSg"></param>
        /// <returns></returns>
        [HttpGet("ConsultaRennotiaSG")]
        [ProducesResponseType(typeof(RennotiaMntSGCompletaResponce), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<RennotiaMntSGCompletaResponce> ConsultaRennotiaSG(int Empresa, int Revenda, int NroOs, long NroSg)
        {
            try
            {
                // All four values come from the query string. NroSg is a long while the other keys
                // are int, so a number above 2147483647 binds here but would fail binding for the
                // int parameters.
                return Ok(rennotiaMntSolicitacaoGarantia.ConsultaRennotiaSG(Empresa, Revenda, NroOs, NroSg, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Consulta osgarantita incluida
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("SelecaoOSGarantiaPendente")]
        [ProducesResponseType(typeof(List<SelecaoOSGarantiaPendenteResponce>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<SelecaoOSGarantiaPendenteResponce>> SelecaoOSGarantiaPendenteResponce(SelecaoOSGarantiaPendenteRequest request)
        {
            try
            {
                // The filter object is read from the JSON body and passed on unchanged; the
                // module's list becomes the 200 body.
                return Ok(rennotiaMntSolicitacaoGarantia.SelecaoOSGarantiaPendente(request));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// SelRegistros de Tipos de Serviço de Manutenção
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns>SelRegistro</returns>
        [HttpPost("ObterSelRegistroOfiTipoServicoManutencao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServicoManutencao(SelRegistroOfiTipoServicoRequest filtro)
        {
            try
            {
                // This action creates a new OfiTipoServicoModulo on each call instead of keeping
                // one in a field. It passes false as the second argument alongside the bound
                // filter.
                return Ok(new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro, false));
            } catch (Exception ex)
            {
                // Although only 200 and 500 are declared above, the catch returns whatever status
                // RetornaMensagemDeErro sets.
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// SelRegistros de defeito do SG
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns>SelRegistro</returns>
        [HttpPost("ObterSelRegistroRennotiaSgDefeito")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroRennotiaSgDefeito(SelRegistroRennotiaSgDefeitoRequest filtro)
        {
            try
            {
                // This call is made on the type, not on the rennotiaMntSolicitacaoGarantia field,
                // so SelRegistroRennotiaSgDefeito is a static member.
                return Ok(RennotiaMntSolicitacaoGarantia.SelRegistroRennotiaSgDefeito(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Carrega os dados da interface de MNTSG para inclusão de um item/serviço
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [HttpGet("PreparaIncServicoPecaSG")]
        [ProducesResponseType(typeof(PreparaIncServicoPecaResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<PreparaIncServicoPecaResponse> PreparaIncServicoPecaSG(int Empresa, int Revenda, int NroOs, int Linha)
        {
            try
            {
                // Linha is bound from the query string with the other three values and passed
                // before the trailing null.
                return Ok(rennotiaMntSolicitacaoGarantia.PreparaIncServicoPecaSG(Empresa, Revenda, NroOs, Linha, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Consulta itemEStq
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="ItemEstoquePub"></param>
        /// <returns></returns>
        [HttpGet("ConsultaItemEstoque")]
        [ProducesResponseType(typeof(List<OsPecas>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OsPecas> ConsultaItemEstoque(int Empresa, string ItemEstoquePub)
        {
            try
            {
                // ItemEstoquePub is bound as a string from the query string and forwarded with
                // Empresa; no trimming or checking happens here.
                return Ok(rennotiaMntSolicitacaoGarantia.ConsultaItemEstoque(Empresa, ItemEstoquePub));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Consulta ofServico
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="NroOs"></param>
        /// <param name="Servico"></param>
        /// <returns></returns>
        [HttpGet("ConsultaOfiServico")]
        [ProducesResponseType(typeof(List<OsServicos>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OsServicos> ConsultaOfiServico(int Empresa, int Revenda, int NroOs, int Servico)
        {
            try
            {
                // All four ints come from the query string and reach the module in parameter
                // order; this call has no trailing null.
                return Ok(rennotiaMntSolicitacaoGarantia.ConsultaOfiServico(Empresa, Revenda, NroOs, Servico));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        /// <summary>
        /// Atualiza a garantia no caso de já ter sido transmitida
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("AlteraSgJaTransmitida")]
        [ProducesResponseType(typeof(SgJaTransmitida), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SgJaTransmitida> AlteraSgJaTransmitida(SgJaTransmitida request)
        {
            try
            {
                // This is handled by the header module, not by rennotiaMntSolicitacaoGarantia. The
                // same SgJaTransmitida type is both the body read and the 200 result.
                return Ok(moduloSgCapa.AlteraSgJaTransmitida(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
        #endregion
        #region Variáveis para instanciar os módulos
        /// <summary>
        /// Field initializers create every module when the controller is constructed. ASP.NET Core
        /// builds a new controller for each request by default, so these instances last for a
        /// single request and are not shared between concurrent calls. Their place at the end of
        /// the class does not matter, since the initializers run before any action.
        /// </summary>
        private readonly RennotiaSgCapaModulo moduloSgCapa = new RennotiaSgCapaModulo();
        private readonly RennotiaSgDefeitoModulo moduloSgDefeito = new RennotiaSgDefeitoModulo();
        private readonly RennotiaSgItemModulo moduloSgItem = new RennotiaSgItemModulo();
        private readonly RennotiaSgServicoModulo moduloSgServico = new RennotiaSgServicoModulo();
        private readonly RennotiaSgAdicionalModulo moduloSgAdicional = new RennotiaSgAdicionalModulo();
        private readonly RennotiaSgTextoModulo moduloSgTexto = new RennotiaSgTextoModulo();
        private readonly RennotiaSgPecaReposicaoModulo moduloSgPecaReposicao = new RennotiaSgPecaReposicaoModulo();
        /// <summary>
        /// This instance serves the instance-method lookups. InicializaMntSG and
        /// SelRegistroRennotiaSgDefeito are called on the type and do not use it.
        /// </summary>
        private readonly RennotiaMntSolicitacaoGarantia rennotiaMntSolicitacaoGarantia = new RennotiaMntSolicitacaoGarantia();
        #endregion
        #region Constante de rota
        /// <summary>
        /// This constant holds the same text as the class Route attribute. Routing reads only the
        /// attribute, so changing this constant alone moves no URL.
        /// </summary>
        private const string rota = "Fabrica/RENNOTIA/RennotiaSg";
        #endregion
    }
}
