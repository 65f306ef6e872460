/*
 * Serves more counter-attendance actions: validating and changing the price policy, applying or
 * removing markup, setting priority, validating a fiscal-note import, handling a demand-created
 * item, sending to an order and reading the configuration for an empresa and revenda. Every action
 * calls the atendimentoBalcao module once. It maps exceptions through ExceptionManager, which the
 * using alias points at the class itself, with 500 as the fallback status. Several validation
 * actions carry their real answer, such as a 208 confirmation or a 412 refusal, in the mapped
 * exception, so their normal return path is not where the outcome is decided.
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

public partial class AtendimentoBalcaoController
{
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPost]
    [Route("AbaGeral/PoliticaPreco/Validacao")]
    public ActionResult ValidaAlteracaoPoliticaDePreco(DadosIdentificacaoAtendimentoModel model)
    {
        try
        {
            // Reaching the next line always yields 412. A successful check is therefore never a
            // normal return: the 208 confirmation dialog declared above can only come from the
            // catch block, through the exception's mapped status code.
            atendimentoBalcao.PodeAlterarPolicaPreco(model);
            // This answers 412 when the check returns without throwing. Clients should treat it as
            // an unexpected state, not as permission to change the price policy.
            return StatusCode(412, "Erro inesperado: verifique as condições para alteração da política de preço");
        }
        catch (Exception e)
        {
            // For this endpoint the mapping is how the check reports its outcome, so the status it
            // yields is the answer the client acts on.
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// Two MethodGroup attributes, for the BalcaoPremium and BalcaoPremiumPlus groups, are stacked
    /// on this action. The markup action below carries the same pair.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
    [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
    [HttpPut]
    [Route("AbaGeral/PoliticaPreco")]
    public ActionResult<string> AlteraPoliticaDePreco(AlteraPoliticaModel model)
    {
        try
        {
            // The string returned by the module is sent unchanged as the 200 body.
            return Ok(atendimentoBalcao.AlteraPolitica(model));
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// retiraMarkup is bound from the last route segment and the model from the body. Both are
    /// passed on unchanged, and the module's string is the 200 body.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
    [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
    [HttpPut]
    [Route("AbaGeral/PrecoMarkup/{retiraMarkup}")]
    public ActionResult<string> AlteraPrecoMarkup(AlteraPoliticaModel model, bool retiraMarkup)
    {
        try
        {
            return Ok(atendimentoBalcao.AlteraPrecoMarkup(model, retiraMarkup));
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// prioridadeAlta comes from the route, so the same body can be sent with either value of the
    /// flag by changing only the URL.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPut]
    [Route("AbaGeral/Prioridade/{prioridadeAlta}")]
    public ActionResult<string> AlteraPrioridadeAtendimento(DadosConsultaAtendimentoComPecaOpcionalModel atendimento, bool prioridadeAlta)
    {
        try
        {
            return Ok(atendimentoBalcao.AlteraPrioridade(atendimento, prioridadeAlta));
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// AcceptVerbs with WebRequestMethods.Http.Post accepts only POST, the same as HttpPost on the
    /// other actions.
    /// </summary>
    [AcceptVerbs(WebRequestMethods.Http.Post)]
    [Route("AbaGeral/ImportacaoNotaFiscal/Parametros")]
    [ProducesResponseType(200, Type = typeof(ImportarNFEntradaResponse))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<ImportarNFEntradaResponse> ValidaImportacaoNotaFiscal(ImportarNFEntradaRequest dadosOrigem)
    {
        try
        {
            // The module's ImportarNFEntradaResponse for the given source data is returned as the
            // 200 body.
            return Ok(atendimentoBalcao.ValidaImportacaoNotaFiscal(dadosOrigem));
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// The validation is called with true as its second argument, and only the source
    /// identification comes from the caller.
    /// </summary>
    [HttpPost]
    [Route("AbaGeral/ValidacaoDemandaCriada")]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<BeltaroDialogConfirmationModel> ValidacaoDemandaCriada(DadosIdentificacaoAtendimentoModel dadosOrigem)
    {
        try
        {
            // Completing without an exception returns an empty 200. The 208 confirmation declared
            // above, like the 412, only reaches the client through the exception mapping below.
            atendimentoBalcao.ValidaDemandaCriada(dadosOrigem, true);

            // Ok() with no argument sends a 200 without a body, so the client learns only that the
            // validation raised nothing.
            return Ok();
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// This runs as a separate call from the validation above, and nothing here checks that the
    /// validation was answered first.
    /// </summary>
    [HttpPost]
    [Route("AbaGeral/ProvidenciaDemandaCriada")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> SolicitaProvidenciaDemandaCriada(DadosIdentificacaoAtendimentoModel dadosOrigem)
    {
        try
        {
            // The success message assumes the module throws whenever the item is not added to the
            // purchase request.
            atendimentoBalcao.SolicitaProvidenciaDemandaCriada(dadosOrigem);

            return Ok("Item incluído em providência de compra por demanda criada!");
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    [AcceptVerbs(WebRequestMethods.Http.Post)]
    [Route("AbaGeral/EnvioOrdem")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> EnviarParaOrdem(DadosIdentificacaoAtendimentoModel dadosOrigem)
    {
        try
        {
            // Whatever EnviarParaOrdem returns becomes the body of the 200 answer.
            return Ok(atendimentoBalcao.EnviarParaOrdem(dadosOrigem));
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }

    /// <summary>
    /// empresa and revenda come from the route. codigoOrigem is not in the template, so it is read
    /// from the query string and is 0 when left out.
    /// </summary>
    [ProducesResponseType(200, Type = typeof(ConfiguracaoAtendimentoBalcaoModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpGet]
    [Route("ConfiguracaoRevenda/{empresa}/{revenda}")]
    public ActionResult<ConfiguracaoAtendimentoBalcaoModel> BuscaConfiguracaoRecepcaoBalcao(int empresa, int revenda, int? codigoOrigem = 0)
    {
        try
        {
            // codigoOrigem is an int? and is handed on as such, so the module receives either a
            // number or null.
            return Ok(atendimentoBalcao.BuscaConfiguracaoRecepcaoBalcao(empresa, revenda, codigoOrigem));
        }
        catch (Exception e)
        {
            var objErro = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(objErro.StatusCode ?? 500, objErro.Value);
        }
    }
}
