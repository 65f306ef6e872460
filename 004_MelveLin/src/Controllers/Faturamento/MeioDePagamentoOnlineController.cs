/*
 * Exposes the online and QR payment endpoints under Faturamento/PagamentoQRBeltaro, each a thin
 * wrapper over MeioPagamentoQRBeltaroApplicationModulo or the static TimeoutQRBeltaroService.
 * Every action calls into them inside try and maps any exception through ExceptionManager to its
 * status code and body, using 500 when none is given. Creating a payment both stores it through
 * the module and registers its item with the timeout service, whose cancellation date can later be
 * read by identifier. The coupon action is the only one that returns a file, a PDF with headers
 * set on the response before it is sent.
 */
using System.Net.Mime;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Connect;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Services;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento;

[Route("Faturamento/PagamentoQRBeltaro")]
[ApiController]
public partial class MeioDePagamentoOnlineController : ControllerBase
{
    /// <summary>
    /// Built once per controller instance, which ASP.NET Core creates per request, so no module
    /// state carries over between requests.
    /// </summary>
    private readonly MeioPagamentoQRBeltaroApplicationModulo _modulo = new MeioPagamentoQRBeltaroApplicationModulo();

    /// <summary>
    /// Empresa and Revenda come from the path, and the capa list is returned as the module builds
    /// it.
    /// </summary>
    [HttpGet("BuscaCapas/{Empresa}/{Revenda}")]
    [ProducesResponseType(200, Type = typeof(List<PagamentoQRBeltaroCapa>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PagamentoQRBeltaroCapa>> BuscaCapas(int Empresa, int Revenda)
    {
        try
        {
            return Ok(_modulo.GetPagamentosQRBeltaroCapa(Empresa, Revenda));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    /// <summary>
    /// Capa comes from the body. The three string filters are simple types, so they come from the
    /// query string and default to empty when absent.
    /// </summary>
    [HttpPost("BuscaItens")]
    [ProducesResponseType(200, Type = typeof(PagamentoQRBeltaroResult))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PagamentoQRBeltaroResult> BuscaItens(PagamentoQRBeltaroCapa Capa, string tipoDePagamento = "",
        string tipoServicoOS = "", string solicitacoesOs = "")
    {
        try
        {
            // Pending items for the capa's empresa, revenda and contato are updated before the
            // search. If that update throws, the search is skipped and the mapped error is
            // returned instead.
            _modulo.AtualizaPendentes(Capa.Empresa, Capa.Revenda, Capa.Contato);
            return Ok(_modulo.BuscaPagamentoQRBeltaroItens(Capa, tipoDePagamento, tipoServicoOS, solicitacoesOs));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpPost("BuscaRetornoPagamentoQRBeltaro")]
    [ProducesResponseType(200, Type = typeof(PagamentoQRBeltaroResult))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PagamentoQRBeltaroResult> BuscaRetornoPagamentoQRBeltaro(PagamentoQRBeltaroCapa Capa)
    {
        try
        {
            // Always passes true as the second argument, so callers of this endpoint cannot choose
            // it.
            return Ok(_modulo.ConsultaPagamentoQRBeltaro(Capa, true));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    /// <summary>
    /// Identificador comes from the route path and is passed unchanged to the module's lookup.
    /// </summary>
    [HttpGet("BuscaItem/{Identificador}")]
    [ProducesResponseType(200, Type = typeof(PagamentoQRBeltaroItem))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PagamentoQRBeltaroItem> BuscaItem(string Identificador)
    {
        try
        {
            return Ok(_modulo.BuscaItemPorIdentificador(Identificador));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpGet("BuscaItens/{Empresa}/{Revenda}/{Operacao}")]
    [ProducesResponseType(200, Type = typeof(PagamentoQRBeltaroResult))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PagamentoQRBeltaroResult> BuscaItensOperacao(int Empresa, int Revenda, int Operacao)
    {
        try
        {
            return Ok(_modulo.BuscaPagamentoOnlineItensOperacao(Empresa, Revenda, Operacao));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpGet("BuscaInfoCliente/{Cliente}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> BuscaInformacaoCliente(int Cliente)
    {
        try
        {
            return Ok(_modulo.BuscaNomeCliente(Cliente));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpPost("CriaPagamento")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> CriaPagamentoQRBeltaro(PagamentoQRBeltaroModel Pagamento)
    {
        try
        {
            // An item that already carries an identifier is treated as saved. It is neither
            // created again nor added to the timeout list, and the call still answers 200. A null
            // Item throws here and is mapped like any other error.
            if (!string.IsNullOrEmpty(Pagamento.Item.Identificador))
            {
                return Ok("Item salvo com sucesso.");
            }

            _modulo.CriaPagamento(Pagamento);
            // Registered only after CriaPagamento returns, so a failed creation leaves no pending
            // entry to time out.
            TimeoutQRBeltaroService.AdicionaItemPendente(Pagamento.Item);
            return Ok("Pagamento criado com sucesso.");
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpGet("BuscaDataDeCancelamento/{identificador}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<DateTime?> BuscaDataDeCancelamento(string identificador)
    {
        try
        {
            // Reads the cancellation date straight from the static timeout service, without the
            // module, for an identifier taken from the route.
            return Ok(TimeoutQRBeltaroService.ObterDataDeCancelamento(identificador));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }


    /// <summary>
    /// empresa, revenda and nroOS are not in the route, so they are bound from the query string.
    /// </summary>
    [HttpGet("ValidarLinkPagamento")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> ValidaOS(int empresa, int revenda, long nroOS)
    {
        try
        {
            return Ok(_modulo.ValidaGerarLinkPagamento(empresa, revenda, nroOS));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpPost("ObtemLinkPagamento")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> ConsultaRetornoLinkPagamento(int empresa, int revenda, long nroOS)
    {
        try
        {
            // The module's result, if any, is not returned. Success is a 200 with an empty body,
            // and any problem surfaces only as a mapped error status.
            _modulo.ConsultaLinkPagamento(empresa, revenda, nroOS);
            return Ok();
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpPost("ValidaValorNegativo")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> ValidaValorNegativo(OfiFormaPagamentoOnlineRequest request)
    {
        try
        {
            // Calls the static module method, so this action does not use the _modulo instance.
            return Ok(MeioPagamentoQRBeltaroApplicationModulo.ValidaValorNegativo(request));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }
    
    
    /// <summary>
    /// The PayHub search model is read from the body, and the module's answer is returned as is
    /// with 200.
    /// </summary>
    [HttpPost("BuscaPagamentoPayHub")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> BuscaPagamentoPayHub(BuscaPagamentoPayHubModel request)
    {
        try
        {
            return Ok(_modulo.BuscaPagamentoPayHub(request));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }

    [HttpPost("GerarQrBeltaroCupom")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult GerarQrBeltaroCupom(RelatorioQrBeltaroCupomModel relatorioQr)
    {
        try
        {
            // The report is generated before any header is set, so a failure here reaches the
            // catch with the response headers untouched.
            var arquivo = _modulo.RelatorioQrBeltaro(relatorioQr);
            
            // Inline asks the browser to display the PDF instead of saving it, while FileName
            // still suggests QrBeltaroCupom.pdf if the user saves it.
            var cd = new ContentDisposition
            {
                FileName = "QrBeltaroCupom" + ".pdf",
                Inline = true,
            };
            
            Response.Headers.Add("Content-Disposition", cd.ToString());
            // nosniff stops the browser from guessing a type other than the application/pdf given
            // to File.
            Response.Headers.Add("X-Content-Type-Options", "nosniff");
            
            // File is given no download name, so the header added above is the only
            // Content-Disposition.
            return File(arquivo, "application/pdf");
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }
}
