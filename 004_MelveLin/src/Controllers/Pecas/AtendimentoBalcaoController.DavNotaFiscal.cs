/*
 * Exposes HTTP endpoints for merging DAVs, choosing a price policy, importing and validating
 * incoming invoices, and updating checkbox, Etka, IPI and Recon data. Each action passes its bound
 * model or route values to one business call and adds nothing of its own. Most calls go to the
 * controller's atendimentoBalcao member. The price-policy and invoice-import actions instead
 * create a new module object on every request. All actions share one error path: any exception
 * becomes an error object whose status code defaults to 500 when none is set.
 */
using System.Net;
using MelveLin.CRM.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Pecas.Modulo;

namespace MelveLin.Controllers.Pecas;

using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

public partial class AtendimentoBalcaoController : ControllerBase
{
    /// <summary>
    /// Returns the contact's items that can be chosen for a DAV merge. The result of
    /// ItensDoContatoSelecionadoParaMesclarDAV is sent unchanged as the 200 body.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(List<SelRegistro>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPost]
    [Route("AbaGeral/MesclarDav/ItensDoContatoParaMesclarDAV")]
    public ActionResult<SelRegistro> ItensDoContatoParaMesclarDAV(SelRegistroModel model)
    {
        try
        {
            var result = atendimentoBalcao.ItensDoContatoSelecionadoParaMesclarDAV(model);
            return Ok(result);
        }
        catch (Exception e)
        {
            // Any exception from the business call, whatever its type, is turned by
            // RetornaMensagemDeErro into a status code and a body. A null StatusCode falls back to
            // 500, so for example an error object with StatusCode 412 is returned as 412, and one
            // with no code as 500. Every action below uses this same pattern.
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// Runs the merge described by the model. On success the response is only a fixed confirmation
    /// text, not data about the merge.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(List<string>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPost]
    [Route("AbaGeral/MesclarDav")]
    public ActionResult<string> MesclarDAV(MesclarDAVModel model)
    {
        try
        {
            atendimentoBalcao.MesclarDAV(model);
            return Ok("Mesclagem efetuada com sucesso!");
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    [ProducesResponseType(200, Type = typeof(FormacaoDePrecoModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs(WebRequestMethods.Http.Post)]
    [Route("AbaGeral/ListaPoliticaPreco")]
    public ActionResult<FormacaoDePrecoModel> SelecionaPoliticaPreco(DadosIdentificacaoAtendimentoModel dadosOrigem)
    {
        try
        {
            // A new SelPecaPaiModulo is built on each call. The request's own Contato is passed as
            // the second argument and null as the third, so the caller can only set the contact
            // through the body.
            return Ok(new SelPecaPaiModulo().SelecionaPoliticaPreco(dadosOrigem, dadosOrigem.Contato, null));
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// Despite the route name, this action calls ImportaNotaFiscal with the posted data and returns
    /// an empty 200 when no exception is thrown.
    /// </summary>
    [AcceptVerbs(WebRequestMethods.Http.Post)]
    [Route("AbaGeral/ImportacaoNotaFiscal/Validacao")]
    [ProducesResponseType(200)]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult ValidaDadosNotaFiscal(DadosNFEntradaModel dadosOrigem)
    {
        try
        {
            new ImportacaoNotaFiscalModulo().ImportaNotaFiscal(dadosOrigem);

            return Ok();
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPost]
    [Route("AbaGeral/ImportacaoNotaFiscal/SelRegistroMovimentoItem")]
    public ActionResult<SelRegistro> SelecionarMovimentoItem(DadosNFEntradaModel dadosOrigem)
    {
        try
        {
            var selRegistro = atendimentoBalcao.SelRegistroSelecionaMovimentoItem(dadosOrigem);
            // execute is called on the SelRegistro built by SelRegistroSelecionaMovimentoItem
            // before it goes into the 200 response, so the client receives the object after that
            // call has run.
            selRegistro.execute();
            return Ok(selRegistro);
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// Imports the invoice using the items the client chose, through
    /// ImportaNotaFiscalComItensSelecionados, on a fresh ImportacaoNotaFiscalModulo.
    /// </summary>
    [AcceptVerbs(WebRequestMethods.Http.Post)]
    [Route("AbaGeral/ImportaNotaFiscal")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> InsereDadosNotaFiscal(ImportarDadosNFEntradaModel dadosOrigem)
    {
        try
        {
            new ImportacaoNotaFiscalModulo().ImportaNotaFiscalComItensSelecionados(dadosOrigem);

            return Ok("Nota Fiscal Importada com sucesso!");
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// This overload shares the name InsereDadosNotaFiscal but has a different parameter type, and
    /// it answers PUT on its own route. It updates the cancelled-invoice checkbox and returns 200
    /// with no body.
    /// </summary>
    [AcceptVerbs(WebRequestMethods.Http.Put)]
    [Route("AbaGeral/AtualizaCheckBoxRefereNFCancelada")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> InsereDadosNotaFiscal( AtualizaCheckBoxRefereNFCanceladaModel dadosOrigem)
    {
        try
        {
            atendimentoBalcao.AtualizaCheckBoxRefereNotaFiscalCancelada(dadosOrigem);

            return Ok();
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// empresa, revenda and contato are bound from the three path segments and passed in that order
    /// to AtualizaEtka.
    /// </summary>
    [AcceptVerbs(WebRequestMethods.Http.Put)]
    [Route("AbaGeral/AtualizaEtka/{empresa}/{revenda}/{contato}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AtualizaEtka(int empresa, int revenda, int contato)
    {

        try
        {
            atendimentoBalcao.AtualizaEtka(empresa, revenda, contato);

            return Ok("Transação efetuada com sucesso.");
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// Passes the whole AlterarIpiModel to AlterarIpi. On success it returns a fixed confirmation
    /// text.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPut]
    [Route("AbaGeral/AlterarIpi")]
    public ActionResult<string> AlterarIpi(AlterarIpiModel atendimento)
    { 
        try
        {
            atendimentoBalcao.AlterarIpi(atendimento);

            return Ok("Valores IPI alterados com sucesso!");
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// Passes the whole AlterarItemReconModel to AlterarItemRecon, the last update action, and uses
    /// the same catch-and-map error path as the others.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPut]
    [Route("AbaGeral/AlterarItemRecon")]
    public ActionResult<string> AlterarItemRecon(AlterarItemReconModel atendimento)
    {
        try
        {
            atendimentoBalcao.AlterarItemRecon(atendimento);

            return Ok("Item Recon alterado com sucesso!");
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }
}
