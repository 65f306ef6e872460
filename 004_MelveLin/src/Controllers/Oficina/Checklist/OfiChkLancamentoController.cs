using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Checklist
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// Every action route below is relative to this prefix, for example
    /// "Oficina/Lancamento/Checklist/CriaRegistro".
    /// </summary>
    [Route("Oficina/Lancamento/Checklist")]

    [ApiController]
    public class OfiChkLancamentoController : ControllerBase
    {
        private const string rota = "Oficina/Lancamento/Checklist";

        #region Fields
        /// <summary>
        /// The module is created per controller instance, and ASP.NET Core makes one controller per
        /// request, so each request gets its own module and its own AberturaOSModulo. Nothing in
        /// these fields is shared between requests. The second constructor argument is passed as
        /// null, so the module must work without it on every path these endpoints reach.
        /// </summary>
        private readonly OfiChkLancamentoModulo modulo = new(new MelveLin.Application.Oficina.Modulo.AberturaOSModulo(), null);
        /// <summary>
        /// A separate module used only by ProcurarAtendimento. All checklist endpoints go through
        /// modulo instead.
        /// </summary>
        private readonly OfiAtendimentoModulo atendimentoModulo = new();

        /// <summary>
        /// Carrega todas as informações do Checklist
        /// </summary>
        /// <param name="checklist">ID do Checklist</param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("CarregaChecklist/{Checklist}")]
        [ProducesResponseType(200, Type = typeof(OfiChkLancamentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiChkLancamentoModel> CarregaChecklistLancamento(int checklist)
        {
            try
            {
                // Takes the checklist id from the route segment. Route binding is
                // case-insensitive, so {Checklist} fills the checklist parameter.
                return Ok(modulo.CarregaChecklistLancamento(checklist));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                // ExceptionManager decides the HTTP status from the exception. When it sets no
                // StatusCode, 500 is used, so unknown failures always map to a server error. The
                // body is whatever Value it builds, normally the BeltaroExceptionModel declared
                // for 500 or a message string for 412. Every action below repeats this pattern, so
                // changing the mapping here means changing it in all of them.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra pegar a lista de checklist preenchidos
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ListaChecklistPreenchido")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkLancamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkLancamentoChecklistModel>> ObterListaOfiChkLancamentoPreenchido(OfiChkLancamentoFiltroModel pFiltro)
        {
            try
            {
                // The declared 200 type is List of OfiChkLancamentoModel, while the action returns
                // List of OfiChkLancamentoChecklistModel. The body follows what the module
                // returns.
                return Ok(modulo.ObterListaOfiChkLancamentoPreenchido(pFiltro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra pegar a lista de checklist não preenchidos
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ListaChecklistNaoPreenchido")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkLancamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkChecklistResultModel>> ObterListaOfiChkLancamentoNaoPreenchido(OfiChkLancamentoFiltroModel pFiltro)
        {
            try
            {
                // The return type here is List of OfiChkChecklistResultModel, which differs from
                // both the declared 200 type and the filled-list endpoint. Clients must treat the
                // two lists as different shapes.
                return Ok(modulo.ObterListaOfiChkLancamentoNaoPreenchido(pFiltro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra pegar a lista de fichas
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("GET")]
        [Route("Lista/{empresa}/{revenda}")]        
        [ProducesResponseType(200, Type = typeof(List<OfiChkLancamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkLancamentoModel>> ObterListaOfiChkLancamento(int empresa, int revenda)
        {
            try
            {
                // Lists entries for one company and dealer pair, both taken from the route.
                return Ok(modulo.ObterListaOfiChkLancamento(empresa, revenda));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra obter registro simplificado das fichas do Checklist
        /// </summary>
        /// <param name="identificador"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ObtemRegistroSimplificado")]
        [ProducesResponseType(200, Type = typeof(OfiChkLancamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiChkLancamentoModel> ObtemRegistroOfiChkLancamentoSimplificado(OfiChkLancamentoBaseModel identificador)
        {
            try
            {
                // The second argument, true, selects the simplified form of the record.
                // ObtemRegistro calls the same module method without it, and that is the only
                // difference between the two endpoints.
                return Ok(modulo.ObterRegistroOfiChkLancamento(identificador, true));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra obter registro das fichas do Checklist
        /// </summary>
        /// <param name="identificador"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(OfiChkLancamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiChkLancamentoModel> ObtemRegistroOfiChkLancamento(OfiChkLancamentoBaseModel identificador)
        {
            try
            {
                // The same module call as ObtemRegistroSimplificado, but without the simplified
                // flag. Both endpoints share one implementation, so changes to it affect both.
                return Ok(modulo.ObterRegistroOfiChkLancamento(identificador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra obter Lista de foto de um Checklist
        /// </summary>
        /// <param name="identificador"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ObtemFotosChecklist")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkLancamentoFotoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkLancamentoFotoModel>> ListaOfiChkLancamentoFoto(OfiChkLancamentoBaseModel identificador)
        {
            try
            {
                // Returns only the checklist-level photos. Item photos come from
                // ObtemFotosItemChecklist.
                return Ok(modulo.ObterListaOfiChkLancamentoFoto(identificador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra obter Lista de foto de um Item do Checklist
        /// </summary>
        /// <param name="identificador"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ObtemFotosItemChecklist")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkLancamentoItemFotoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkLancamentoItemFotoModel>> ObterListaOfiChkLancamentoItemFoto(OfiChkLancamentoItemBaseModel identificador)
        {
            try
            {
                // Takes an item identifier and returns the photos of that item only.
                return Ok(modulo.ObterListaOfiChkLancamentoItemFoto(identificador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra pegar a lista de checklist preenchidos ou não
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ObtemChecklistLancamentoStatus")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkLancamentoChecklistStatusModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiChkLancamentoChecklistStatusModel>> ObterListaOfiChkLancamentoStatus(OfiChkLancamentoFiltroModel pFiltro)
        {
            try
            {
                // This returns filled and unfilled entries together with their status, taking the
                // same filter model as the separate filled and unfilled list endpoints.
                return Ok(modulo.ObterListaOfiChkLancamentoStatus(pFiltro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra pegar a lista de checklist preenchidos ou não Paginado
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ObtemChecklistLancamentoStatusPaginado")]
        [ProducesResponseType(200, Type = typeof(List<OfiChkLancamentoChecklistStatusModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<OfiChkLancamentoChecklistStatusModel>> ObtemChecklistLancamentoStatusPaginado(SQLPaginacaoRequest<FiltroCheckListFichaSeguimentoAutoShopModel, OfiChkLancamentoFiltroModel> pFiltro)
        {
            try
            {
                // The request wraps both a paging and search model and the usual checklist filter.
                // The result is a SQLPaginacaoResultado rather than the plain list returned by
                // ObtemChecklistLancamentoStatus. The 200 type declared above is a List, but the
                // actual body is the paged wrapper.
                return Ok(modulo.ObterListaOfiChkLancamentoStatusPaginado(pFiltro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra criar registro das fichas do Checklist
        /// </summary>
        /// <param name="registro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiChkLancamento(OfiChkLancamentoModel registro)
        {
            try
            {
                // The module returns a string on success, which is sent as the 200 body.
                // Validation failures are expected to come back as exceptions that
                // ExceptionManager maps to 412.
                return Ok(modulo.CriaRegistroOfiChkLancamento(registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra obter kilometragem do veiculo
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="nroOs"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="204">Nenhuma Kilometragem Encontrada</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("GET")]
        [Route("ObterKmVeiculo/{empresa}/{revenda}/{contato}/{nroOs?}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(204)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int?> ObtemKilometragemVeiculoAtendimento(int empresa, int revenda, long contato, int? nroOs)
        {
            // Only BeltaroException is caught here, so only that type is turned into a status code
            // by ExceptionManager. Any other exception thrown by the module leaves this action
            // uncaught and is handled by whatever the ASP.NET Core pipeline does with unhandled
            // errors. Widening the catch would change which failures reach the caller as
            // BeltaroExceptionModel bodies.
            try
            {
                // The mileage may be null, and the route declares 204 for that case. Ok(null) with
                // an ObjectResult is turned into 204 No Content by the default ASP.NET Core output
                // formatter for null values, so no explicit NoContent branch is needed. nroOs is
                // optional in the route, so "ObterKmVeiculo/1/2/3" binds nroOs as null.
                return Ok(modulo.ObtemKilometragemAtendimento(empresa, revenda, contato, nroOs));
            }
            catch (BeltaroException e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra alterar registro das fichas do Checklist
        /// </summary>
        /// <param name="registro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiChkLancamento(OfiChkLancamentoModel registro)
        {
            try
            {
                // Uses PUT, unlike the create and delete endpoints, which are POST. The full model
                // is sent, not only the identifier.
                return Ok(modulo.AlteraRegistroOfiChkLancamento(registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra criar registro das fotos dos Checklist
        /// </summary>
        /// <param name="registro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("CriaRegistroChecklistFoto")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiChkLancamentoFoto(OfiChkLancamentoFotoModel registro)
        {
            try
            {
                // Creates a photo at checklist level, as opposed to the item-level photo endpoint.
                return Ok(modulo.CriaRegistroOfiChkLancamentoFoto(registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra excluir registro das fichas do Checklist
        /// </summary>
        /// <param name="registro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ExcluiRegistroChecklist")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiChkLancamento(OfiChkLancamentoBaseModel registro)
        {
            try
            {
                // Deletion is POST with the identifier in the body, not DELETE, so clients send a
                // JSON body rather than route values.
                return Ok(modulo.ExcluiRegistroOfiChkLancamento(registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra excluir registro das fotos do Checklist
        /// </summary>
        /// <param name="registro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ExcluiRegistroChecklistFoto")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiChkLancamentoFoto(OfiChkLancamentoFotoBaseModel registro)
        {
            try
            {
                // Removes one photo of the checklist itself. Item photos are removed through
                // ExcluiRegistroChecklistItemFoto, which takes a different identifier model.
                return Ok(modulo.ExcluiRegistroOfiChkLancamentoFoto(registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra excluir registro das fotos do Check
        /// </summary>
        /// <param name="registro"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("ExcluiRegistroChecklistItemFoto")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiChkLancamentoItemFoto(OfiChkLancamentoItemFotoBaseModel registro)
        {
            try
            {
                // Removes a photo attached to a checklist item, identified by
                // OfiChkLancamentoItemFotoBaseModel.
                return Ok(modulo.ExcluiRegistroOfiChkLancamentoItemFoto(registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Metodo pra criar registro das fotos do Item do Checklist
        /// </summary>
        /// <param name="identificador"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>        
        [AcceptVerbs("POST")]
        [Route("CriaRegistroChecklistItemFoto")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiChkLancamentoItemFoto(OfiChkLancamentoItemFotoModel identificador)
        {
            try
            {
                // Creates a photo for a checklist item. The parameter is named identificador, but
                // it carries the full photo model.
                return Ok(modulo.CriaRegistroOfiChkLancamentoItemFoto(identificador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Método para gerar os relatórios de um checklist já realizado
        /// </summary>
        /// <param name="relatorio"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("GeraRelatorio")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GerarRelatoriosLancamentoChecklist(OfiChkLancamentoChecklistRelatorioModel relatorio)
        {
            try
            {
                var retorno = modulo.GeraRelatorioOfiChkLancamento(relatorio);
                // The same byte array as the array endpoint is returned here as a file body with
                // the PDF content type. The client receives raw bytes, not JSON.
                return File(retorno, "application/pdf");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Método para gerar os relatórios de um checklist já realizado em Array
        /// </summary>
        /// <param name="relatorio"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("GeraRelatorioArray")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GerarRelatoriosLancamentoChecklistArray(OfiChkLancamentoChecklistRelatorioModel relatorio)
        {
            try
            {
                var retorno = modulo.GeraRelatorioOfiChkLancamento(relatorio);
                // Ok with a byte[] serializes through the JSON formatter, which writes a byte
                // array as a base64 string. Callers of this route get the same PDF bytes as
                // GeraRelatorio, but base64-encoded inside a JSON response.
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Busca os atendimentos por numero da o.s, finalizado e cancelado
        /// </summary>
        /// <param name="request"></param>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Falha de processamento</response>
        /// <response code="500">Falha de servidor</response>
        [AcceptVerbs("POST")]
        [Route("ProcurarAtendimento")]
        [ProducesResponseType(200, Type = typeof(IList<MelveLin.DTO.Results.Oficina.Atendimento.ProcurarAtendimentoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ProcurarAtendimento(MelveLin.DTO.Requests.Oficina.Atendimento.ProcurarAtendimentoRequest request)
        {
            try
            {
                // This action delegates to the service-order module rather than the checklist
                // module. The declared 200 type is an IList of ProcurarAtendimentoResult.
                return Ok(atendimentoModulo.ProcurarAtendimento(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion
    }
}
