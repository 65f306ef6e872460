/*
 * Exposes HTTP endpoints for discount rules keyed by part group and department, passing each
 * request on to a business module and wrapping its result. Lookup endpoints fill selection lists
 * for part groups, departments and payment conditions. The other endpoints maintain two kinds of
 * record: reference records through the module held in _pecRefDescgrpdptoModulo, and payment
 * records through the module held in _modulo. Every action catches any exception and turns it into
 * a status code and body through ExceptionManager.RetornaMensagemDeErro, so no exception leaves an
 * action unhandled.
 */
using MelveLin.DTO.Models.Geral;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Oficina.NfRemessaCampo;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using System;

using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;


using MelveLin.Gerencial.Modulos.Pecas;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// The route is the base for all actions below, so an empty action route resolves to
    /// Pecas/DescontoGrupoDepartamento itself.
    /// </summary>
    [Route("Pecas/DescontoGrupoDepartamento")]
    [ApiController]
    public class DescontoPecaDepartamentoController : ControllerBase
    {
        /// <summary>
        /// Created once per controller instance and shared by the payment-condition lookup, the
        /// group/department query, the payment insert, update and delete, and the sale-blocking
        /// check.
        /// </summary>
        PecPagtoDescGrpdptoModulo _modulo = new PecPagtoDescGrpdptoModulo();
        /// <summary>
        /// Serves only the reference insert, update and delete actions.
        /// </summary>
        PecRefDescgrpdptoModulo _pecRefDescgrpdptoModulo = new PecRefDescgrpdptoModulo();

        [HttpGet]
        [Route("SelRegistroGrupoPecas/{Empresa}")]
        [ProducesResponseType(typeof(ActionResult<Utils.CNPComponentes.SelRegistro>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroGrupoPecas(int Empresa)
        {
            try
            {
                // Unlike the field-backed actions, the lookup endpoints build a new module on
                // every call.
                return Ok(new PecasGrupoModulo().SelRegistroGrupoPecas(Empresa));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, 500 is used, so unclassified
                // errors still return a server error with the mapped body.
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        [HttpGet]
        [Route("SelRegistroDepartamento/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroDepartamento(int Empresa, int Revenda)
        {
            try
            {
                // The two false flags are fixed here, and callers of this GET cannot change them.
                return Ok(new GerDepartamentoModulo().SelRegistroDepartamento(Empresa, Revenda, false, false));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Shares its method name with the GET above but differs by verb and parameter list, so a
        /// POST with a filter body reaches this overload.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroDepartamento(SelFiltroGerDepartamentoModel filtro)
        {
            try
            {
                // Passes the body filter with three fixed false flags, unlike the GET overload,
                // which passes the company and store ids with two.
                return Ok(new GerDepartamentoModulo().SelRegistroDepartamento(filtro, false, false, false));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }


        /// <summary>
        /// MultiplaEscolha comes from the route, Dados is bound from the body, and Condicao, which
        /// is not in the template, can only come from the query string; when it is omitted the
        /// module receives null.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCondicaoPagamento/{MultiplaEscolha}")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCondicaoPagamento(PecRefDescontoGrupoDepartamentoModel Dados, bool MultiplaEscolha, int? Condicao = null)
        {
            try
            {
                return Ok(_modulo.SelRegistroCondicaoPagamento(Dados, MultiplaEscolha, Condicao));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// GET on Pecas/DescontoGrupoDepartamento/{Empresa}/{Revenda}; both segments must parse as
        /// int or the route does not match.
        /// </summary>
        [HttpGet]
        [Route("{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(GrupoPecaDepartamentoResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<GrupoPecaDepartamentoResult> GetGrupoPecaDepartamento(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_modulo.GetGrupoPecaDepartamento(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        [HttpPost]
        [Route("InsereReferencia")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        public ActionResult<string> InsertRefDesconto(PecRefDescontoGrupoDepartamentoModel Dados)
        {
            try
            {
                // The module call returns nothing, so success is signalled only by reaching the
                // fixed message below; any failure goes to the catch instead.
                _pecRefDescgrpdptoModulo.InsertRefDescontoCondicaoDepartamento(Dados);
                // Produces "Registro inserido(a) com sucesso!"; the text is the same whatever
                // record was inserted.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// PUT on the base route with an empty template, taking the reference record in the body.
        /// </summary>
        [HttpPut]
        [Route("")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        public ActionResult<string> AtualizaRefDesconto(PecRefDescontoGrupoDepartamentoModel Dados)
        {
            try
            {
                // Updates the reference record through the reference module, although the called
                // method's name ends in CondicaoPagamento.
                _pecRefDescgrpdptoModulo.AlteraRefDescontoCondicaoPagamento(Dados);
                return Ok(string.Format("{0} alterado com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Deletion is a POST carrying the full model in the body, not a DELETE with an id in the
        /// path.
        /// </summary>
        [HttpPost]
        [Route("DeletaReferencia")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DeletaRefDesconto(PecRefDescontoGrupoDepartamentoModel GrupoDepto)
        {
            try
            {
                _pecRefDescgrpdptoModulo.DeleteRefGrupoDepartamentoDesconto(GrupoDepto);
                // Produces "Registro excluído(s) com sucesso!"; the wording allows one or several
                // records to have been removed.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        [HttpPost]
        [Route("InserePagamento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> InsertPagamentoDesconto(PecPagtoDescontoGrupoDepartamentoModel PagDesconto)
        {
            try
            {
                // Payment records go through _modulo, while the reference actions above use
                // _pecRefDescgrpdptoModulo.
                _modulo.InsertPagtoDescontoCondicaoDepartamento(PagDesconto);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }


        /// <summary>
        /// Updates a payment record through _modulo, even though the method name speaks of a
        /// reference.
        /// </summary>
        [HttpPut]
        [Route("AtualizaPagamento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaRefDescontoGrupoDepartamento(PecPagtoDescontoGrupoDepartamentoModel Dados)
        {
            try
            {
                _modulo.AlteraPagtoDescontoCondicaoPagamento(Dados);
                return Ok(string.Format("{0} alterado com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Declared as a plain ActionResult rather than ActionResult&lt;string&gt;, but it still
        /// returns the same fixed string through Ok on success.
        /// </summary>
        [HttpPost]
        [Route("DeletaPagamento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult DeletaPagamentoDesconto(PecPagtoDescontoGrupoDepartamentoModel PagDesconto)
        {
            try
            {
                _modulo.DeletePagtoGrupoDepartamentoDesconto(PagDesconto);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// The declared 208, 412 and 204 responses can only come from the module result, because
        /// this action adds no status of its own except on exceptions.
        /// </summary>
        [HttpPost]
        [Route("BloquearVendaBalcaoOficinaPercentualDescontoPorCondicaoPagamento")]
        [ProducesResponseType(typeof(RetornoBloqueioAtendimentoModel), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(string), 204)]
        public ActionResult<RetornoBloqueioAtendimentoModel> BloquearVendaPercentualDescontoPorCondicaoPagamentoBalcaoOficina(DadosAtendimentoModel atendimento)
        {
            try
            {
                // The module result is returned without Ok, so a result that is already an
                // ActionResult keeps its own status, while a plain model becomes a 200 through
                // ActionResult<T>'s implicit conversion.
                return _modulo.BloquearVendaPercentualDescontoCondicaoPagamento(atendimento);
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The declared responses list no 500, yet an exception whose mapping has no status
                // code still produces one here.
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }
    }
}
