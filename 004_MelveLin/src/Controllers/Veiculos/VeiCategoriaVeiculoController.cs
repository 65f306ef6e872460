/*
 * Serves vehicle categories over HTTP: listing them by company, inserting, updating and deleting,
 * each passed straight to a VeiCategoriaVeiculoModulo held in a field. Those four actions share
 * one error path. Any exception goes to ExceptionManager.RetornaMensagemDeErro, and the status
 * code and body it produces are returned as they come. ObterMarca builds a GerRevendaModulo for a
 * company and resale and returns its Marca as a plain string. The actions share no state besides
 * the module and need no call order.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos;
[Route("[controller]")]
[ApiController]
public class VeiCategoriaVeiculoController : ControllerBase
{
    /// <summary>
    /// Built together with the controller, and ASP.NET Core creates controllers per request by
    /// default, so each request gets its own module instance.
    /// </summary>
    private readonly VeiCategoriaVeiculoModulo _modulo = new();

    [AcceptVerbs("GET")]
    [Route("Obter/{empresa}")]
    [ProducesResponseType(typeof(List<VeiCategoriaVeiculoModel>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.BadRequest)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.InternalServerError)]
    public ActionResult<List<VeiCategoriaVeiculoModel>> Obter(int empresa)
    {
        try
        {
            // The module's list is wrapped in a 200 response, and an empty list is still answered
            // with 200.
            return Ok(_modulo.Obter(empresa));
        }
        catch (Exception excecao)
        {
            var mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
            // The translated result decides the status. If it carries 412, the client gets 412
            // with mensagemRetorno.Value as the body; when StatusCode is null, 500 is used.
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, mensagemRetorno.Value);
        }
    }

    [AcceptVerbs("POST")]
    [Route("Inserir")]
    [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.InternalServerError)]
    public ActionResult<string> Inserir(VeiCategoriaVeiculoModel veiCategoriaVeiculo)
    {
        try
        {
            _modulo.Inserir(veiCategoriaVeiculo);
            // On success only a fixed confirmation text is returned, not the stored category.
            return Ok("Categoria de veículo inserida com sucesso.");
        }
        catch (Exception excecao)
        {
            var mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, mensagemRetorno.Value);
        }
    }

    [AcceptVerbs("PUT")]
    [Route("Atualizar")]
    [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.InternalServerError)]
    public ActionResult<string> Atualizar(VeiCategoriaVeiculoModel veiCategoriaVeiculo)
    {
        try
        {
            _modulo.Atualizar(veiCategoriaVeiculo);
            return Ok("Categoria de veículo atualizada com sucesso.");
        }
        catch (Exception excecao)
        {
            var mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, mensagemRetorno.Value);
        }
    }

    [AcceptVerbs("DELETE")]
    [Route("Deletar/{empresa}/{categoria}")]
    [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.PreconditionFailed)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.InternalServerError)]
    public ActionResult<string> Deletar(int empresa, int categoria)
    {
        try
        {
            // Both route values identify the category: DELETE Deletar/1/3 asks the module to
            // remove category 3 of company 1.
            _modulo.Deletar(empresa, categoria);
            return Ok("Categoria de Veículo deletada com sucesso.");
        }
        catch (Exception excecao)
        {

            var mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, mensagemRetorno.Value);
        }
    }

    [AcceptVerbs("GET")]
    [Route("ObterMarca/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), (int)System.Net.HttpStatusCode.InternalServerError)]
    public string ObterMarca(int empresa, int revenda)
    {
        // The value is read from a GerRevendaModulo built for this company and resale, and is sent
        // as a bare string rather than through an ActionResult.
        return new GerRevendaModulo(empresa, revenda).Marca;
    }
}
