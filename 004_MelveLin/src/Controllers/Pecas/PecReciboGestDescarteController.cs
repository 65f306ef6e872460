/*
 * Exposes receipt endpoints under Pecas/GestaoDescarte/PecReciboGestDescarte: listing, filtered
 * and paged queries, reading, creating client or supplier receipts, updating, deleting, PDF
 * printing and Excel export. Most actions forward their input to one PecReciboGestDescarteModulo
 * held by the controller and wrap its result in Ok or File. Printing builds a separate report
 * module per receipt number instead. Errors take two paths: most actions let ExceptionManager
 * choose the status and body, while the complete-list and paged-filter actions always answer 400
 * with a user message built by the Conexao singleton.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    [Route(rota)]
    [ApiController]
    public class PecReciboGestDescarteController : ControllerBase
    {
        /// <summary>
        /// Kept as a const because the class Route attribute needs a compile-time constant; every
        /// action route below is appended to it.
        /// </summary>
        private const string rota = "Pecas/GestaoDescarte/PecReciboGestDescarte";
        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so each request gets its own
        /// module instance from this initializer.
        /// </summary>
        private readonly PecReciboGestDescarteModulo modulo = new PecReciboGestDescarteModulo();

        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Pecas.PecReciboGestDescarteModel>))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Pecas.PecReciboGestDescarteModel>> ListaRegistrosPecReciboGestDescarte()
        {
            try
            {
                return Ok(modulo.ObterListaPecReciboGestDescarte());
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ListaCompleto")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Pecas.PecReciboGestDescarteCompletoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Pecas.PecReciboGestDescarteCompletoModel>> ListaRegistrosPecReciboGestDescarteCompleto([FromBody] DTO.Models.Pecas.PecReciboGestDescarteFiltroDadosAdicionaisModel filtro)
        {
            try
            {
                return Ok(modulo.ObterListaPecReciboGestDescarteCompleto(filtro));
            }
            catch (System.Exception ex)
            {
                // Unlike most actions here, failures become a fixed 400 whose body is the text
                // RetornaMensagemUsuario derives from the exception, passed an empty second
                // argument.
                var msgService = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, msgService);
            }
        }

        [AcceptVerbs("POST")]
        [Route("FiltrarPecReciboGestDescartePaginado")]
        [ProducesResponseType(200, Type = typeof(Utils.Model.SQLPaginacaoResultado<DTO.Models.Pecas.PecReciboGestDescarteFiltroResultModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.Model.SQLPaginacaoResultado<DTO.Models.Pecas.PecReciboGestDescarteCompletoModel>> FiltrarPecReciboGestDescartePaginado(Utils.Model.SQLPaginacaoRequest<DTO.Models.Pecas.PecReciboGestDescarteFiltroModel, DTO.Models.Pecas.PecReciboGestDescarteFiltroDadosAdicionaisModel> request)
        {
            try
            {
                // The paging request carries both the filter model and the additional-data filter
                // model; the module returns the SQLPaginacaoResultado page as is.
                return Ok(modulo.FiltrarPecReciboGestDescartePaginado(request));
            }
            catch (System.Exception ex)
            {
                // Same 400 user-message path as the complete list, so callers of both endpoints
                // see the same error shape.
                var msgService = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(StatusCodes.Status400BadRequest, msgService);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(DTO.Models.Pecas.PecReciboGestDescarteModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<DTO.Models.Pecas.PecReciboGestDescarteModel> ObtemRegistroPecReciboGestDescarte([FromBody] DTO.Models.Pecas.PecReciboGestDescarteModel Identificador)
        {
            try
            {
                // The whole model arrives in the body and serves as the lookup key; which of its
                // fields the module reads is decided there.
                return Ok(modulo.ObterRegistroPecReciboGestDescarte(Identificador));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaReciboCliente")]
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<long> CriaReciboClientePecReciboGestDescarte([FromBody] DTO.Models.Pecas.PecReciboGestDescarteModel Identificador)
        {
            try
            {
                // The module returns the receipt's number as a long, which a client can then pass
                // to ImprimeReciboCliente to fetch its PDF.
                return Ok(modulo.CriaReciboClientePecReciboGestDescarte(Identificador));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaReciboFornecedor")]
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<long> CriaReciboFornecedorPecReciboGestDescarte([FromBody] DTO.Models.Pecas.PecReciboGestDescarteFornecedorRequestModel Identificador)
        {
            try
            {
                // Supplier receipts take their own request model rather than the receipt model
                // used for client receipts, but also come back as a long.
                return Ok(modulo.CriaReciboFornecedorPecReciboGestDescarte(Identificador));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecReciboGestDescarte([FromBody] DTO.Models.Pecas.PecReciboGestDescarteEstruturaUpdateModel Registro)
        {
            try
            {
                // The body wraps two parts: the new data and the identifier of the record to
                // change, handed to the module in that order.
                return Ok(modulo.AlteraRegistroPecReciboGestDescarte(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        /// <summary>
        /// NroRecibo comes from the URL; with ApiController, a segment that cannot convert to long
        /// fails model binding and gets a 400 before this action runs.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{NroRecibo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecReciboGestDescarte([FromRoute] long NroRecibo)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroPecReciboGestDescarte(NroRecibo));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ImprimeReciboCliente/{nroRecibo}")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimeReciboCliente(long nroRecibo)
        {
            try
            {
                // This local shadows the modulo field: the report module is built fresh with the
                // receipt number and does not use the shared CRUD module.
                var modulo = new RelatorioPecReciboGestDescarteClienteModulo(nroRecibo);
                byte[] documento = modulo.GeraRelatorio();
                // File sends the bytes as application/pdf with a fixed download name, so every
                // client receipt downloads under the same file name.
                return File(documento, "application/pdf", $"ReciboGestaoDescarteCliente.pdf");
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ImprimeReciboFornecedor/{nroRecibo}")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimeReciboFornecedor(long nroRecibo)
        {
            try
            {
                var modulo = new RelatorioPecReciboGestDescarteFornecedorModulo(nroRecibo);
                byte[] documento = modulo.GeraRelatorio();
                // Mirrors the client print action, differing only in the report module and the
                // download name.
                return File(documento, "application/pdf", $"ReciboGestaoDescarteFornecedor.pdf");
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ListaPecReciboGestDescarteCompletoGerarExcel")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<byte[]> ListaPecReciboGestDescarteCompletoGerarExcel([FromBody] DTO.Models.Pecas.PecReciboGestDescarteFiltroDadosAdicionaisModel filtro)
        {
            try
            {
                var retorno = modulo.ListaPecReciboGestDescarteCompletoGerarExcel(filtro);
                // The download name adds the server's current date as day, month and four-digit
                // year with no separators, so exports made on different days get different names.
                return File(retorno, "Application/msexcel", $"HISTORICO_GESTAO_DESCARTE_{System.DateTime.Now.ToString("ddMMyyyy")}.xlsx");
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }
    }
}
