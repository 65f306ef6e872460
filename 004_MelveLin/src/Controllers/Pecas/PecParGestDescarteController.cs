using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas;

/// <summary>
/// The route comes from the constant below, so every action path here is relative to it. For
/// example, the list action answers at
/// Pecas/GestaoDescarte/PecParGestDescarte/Lista/{Empresa}/{Revenda}.
/// </summary>
[Route(rota)]
[ApiController]
public class PecParGestDescarteController : ControllerBase
{
    private const string rota = "Pecas/GestaoDescarte/PecParGestDescarte";

    /// <summary>
    /// The module is created together with the controller, and ASP.NET Core creates a controller
    /// for each request, so no module state outlives a request. It does not come from dependency
    /// injection, so a test can only replace it by changing this line.
    /// </summary>
    private readonly PecParGestDescarteModulo modulo = new PecParGestDescarteModulo();

    /// <summary>
    /// Lista Registros da Tabela PecParGestDescarte.
    /// </summary>
    /// <returns>Lista de Registros da Tabela PecParGestDescarte.</returns>
    /// <response code="200">Requisição realizada com sucesso. Retorna Lista de Registros da Tabela PecParGestDescarte.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpGet("Lista/{Empresa}/{Revenda}")]
    [ProducesResponseType(200, Type = typeof(List<PecParGestDescarteModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PecParGestDescarteModel>> ListaRegistrosPecParGestDescarte(int Empresa, int Revenda)
    {
        // Every action uses the same wrapper. Any exception from the module becomes a status code
        // plus a body from the exception manager, and nothing escapes to the framework's default
        // error handling.
        try
        {
            return Ok(modulo.ObterListaPecParGestDescarte(Empresa, Revenda));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            // If the exception manager gives no status code, 500 is used. This is how the
            // documented 412 for a missing record can reach the caller, as long as the module
            // throws something the manager maps to 412.
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Obtém um registro PecParGestDescarte, de acordo com a chave primária informada.
    /// </summary>
    /// <param name="Identificador">Dados que identificam o registro desejado.</param>
    /// <returns>Registro desejado.</returns>
    /// <response code="200">Requisição realizada com sucesso. Retorna Registro desejado.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpPost("ObtemRegistro")]
    [ProducesResponseType(200, Type = typeof(PecParGestDescarteModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecParGestDescarteModel> ObtemRegistroPecParGestDescarte(PecParGestDescarteBaseModel Identificador)
    {
        try
        {
            // This is a POST rather than a GET because the key is sent as a body model, not in the
            // route.
            return Ok(modulo.ObterRegistroPecParGestDescarte(Identificador));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Cria um novo registro na Tabela PecParGestDescarte.
    /// </summary>
    /// <param name="Registro">Dados do registro a ser criado.</param>
    /// <response code="200">Requisição realizada com sucesso. Retorna mesagem de sucesso. Registro criado.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpPost("CriaRegistro")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> CriaRegistroPecParGestDescarte(PecParGestDescarteModel Registro)
    {
        try
        {
            return Ok(modulo.CriaRegistroPecParGestDescarte(Registro));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Altera um registro na Tabela PecParGestDescarte.
    /// </summary>
    /// <param name="Registro">Dados que identificam o registro a ser alterado e novos dados do registro.</param>
    /// <response code="200">Requisição realizada com sucesso. Retorna mesagem de sucesso. Registro alterado.</response>
    /// <response code="412">Registro selecionado não existe. Retorna mensagem com o texto 'Nenhum registro encontrado. Refaça o filtro e tente novamente.'.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpPut("AlteraRegistro")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AlteraRegistroPecParGestDescarte(PecParGestDescarteEstruturaUpdateModel Registro)
    {
        try
        {
            // The update model carries two parts. The identifier chooses the row to change, and
            // the new data replaces it, so a key can be changed by sending a different identifier
            // and new data.
            return Ok(modulo.AlteraRegistroPecParGestDescarte(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Exclui um registro na Tabela PecParGestDescarte.
    /// </summary>
    /// <param name="Id">Identificador Único do Registro PecParGestDescarte.</param>
    /// <response code="200">Requisição realizada com sucesso. Retorna mesagem de sucesso. Registro excluído.</response>
    /// <response code="412">Registro selecionado não existe. Retorna mensagem com o texto 'Nenhum registro encontrado. Refaça o filtro e tente novamente.'.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpDelete("ExcluiRegistro/{Id}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ExcluiRegistroPecParGestDescarte(long Id)
    {
        try
        {
            // The route segment is bound to a long. A value that does not parse as a long fails
            // model binding, and because of ApiController this returns 400 before this code runs.
            return Ok(modulo.ExcluiRegistroPecParGestDescarte(Id));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }
}
