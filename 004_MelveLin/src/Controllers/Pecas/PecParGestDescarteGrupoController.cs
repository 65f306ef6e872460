using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas;

/// <summary>
/// The route follows the same pattern as the parent controller. Both controllers define their own
/// private constant with the same name, so each class keeps its own base path.
/// </summary>
[Route(rota)]
[ApiController]
public class PecParGestDescarteGrupoController : ControllerBase
{
    private const string rota = "Pecas/GestaoDescarte/PecParGestDescarteGrupo";

    /// <summary>
    /// As in the parent controller, this module is created with each controller instance rather
    /// than injected.
    /// </summary>
    private readonly PecParGestDescarteGrupoModulo modulo = new PecParGestDescarteGrupoModulo();

    /// <summary>
    /// Lista Registros da Tabela PecParGestDescarteGrupo.
    /// </summary>
    /// <returns>Lista de Registros da Tabela PecParGestDescarteGrupo.</returns>
    /// <response code="200">Requisição realizada com sucesso. Retorna Lista de Registros da Tabela PecParGestDescarteGrupo.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpGet("Lista")]
    [ProducesResponseType(200, Type = typeof(List<PecParGestDescarteGrupoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PecParGestDescarteGrupoModel>> ListaRegistrosPecParGestDescarteGrupo()
    {
        try
        {
            // Unlike the parent list, this one takes no company or branch filter. It returns what
            // the module gives for the whole table.
            return Ok(modulo.ObterListaPecParGestDescarteGrupo());
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Lista completa dos grupos de Gestão de Descarte.
    /// </summary>
    /// <param name="ParamGestDescarte">Grupo que o Grupo Pertence.</param>
    /// <returns>Lista de Registros da Tabela PecParGestDescarteGrupo.</returns>
    /// <response code="200">Requisição realizada com sucesso. Retorna Lista de Registros da Tabela PecParGestDescarteGrupo.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpGet("ListaCompleta/{ParamGestDescarte}")]
    [ProducesResponseType(200, Type = typeof(List<PecParGestDescarteGrupoCompletoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PecParGestDescarteGrupoCompletoModel>> ListaPecParGestDescarteGrupoCompleto(int ParamGestDescarte)
    {
        try
        {
            // The route parameter is bound as an int. A non-numeric segment gets a 400 from model
            // binding before this code runs. It chooses the parent settings whose groups are
            // listed, and the result is the fuller grouped model rather than the plain table
            // model.
            return Ok(modulo.ObterListaPecParGestDescarteGrupoCompleto(ParamGestDescarte));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Obtém um registro PecParGestDescarteGrupo, de acordo com a chave primária informada.
    /// </summary>
    /// <param name="Identificador">Dados que identificam o registro desejado.</param>
    /// <returns>Registro desejado.</returns>
    /// <response code="200">Requisição realizada com sucesso. Retorna Registro desejado.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpPost("ObtemRegistro")]
    [ProducesResponseType(200, Type = typeof(PecParGestDescarteGrupoModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecParGestDescarteGrupoModel> ObtemRegistroPecParGestDescarteGrupo(PecParGestDescarteGrupoModel Identificador)
    {
        try
        {
            // The request body is bound as the full group model, and only its base part is passed
            // on as the key. Any other fields the client sends are still bound but are ignored by
            // this lookup.
            return Ok(modulo.ObterRegistroPecParGestDescarteGrupo((PecParGestDescarteGrupoBaseModel)Identificador));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Cria um novo registro na Tabela PecParGestDescarteGrupo.
    /// </summary>
    /// <param name="Registro">Dados do registro a ser criado.</param>
    /// <response code="200">Requisição realizada com sucesso. Retorna mesagem de sucesso. Registro criado.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpPost("CriaRegistro")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> CriaRegistroPecParGestDescarteGrupo(PecParGestDescarteGrupoModel Registro)
    {
        try
        {
            // Whatever string the module returns is sent with a 200. Failures come only from
            // exceptions, not from the return value.
            return Ok(modulo.CriaRegistroPecParGestDescarteGrupo(Registro));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Altera um registro na Tabela PecParGestDescarteGrupo.
    /// </summary>
    /// <param name="Registro">Dados que identificam o registro a ser alterado e novos dados do registro.</param>
    /// <response code="200">Requisição realizada com sucesso. Retorna mesagem de sucesso. Registro alterado.</response>
    /// <response code="412">Registro selecionado não existe. Retorna mensagem com o texto 'Nenhum registro encontrado. Refaça o filtro e tente novamente.'.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpPut("AlteraRegistro")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AlteraRegistroPecParGestDescarteGrupo(PecParGestDescarteGrupoEstruturaUpdateModel Registro)
    {
        try
        {
            // This keeps the same identifier and new-data split as the parent update. If the
            // identifier matches no row, the caller should get the documented 412 through the
            // exception path.
            return Ok(modulo.AlteraRegistroPecParGestDescarteGrupo(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }

    /// <summary>
    /// Exclui um registro na Tabela PecParGestDescarteGrupo.
    /// </summary>
    /// <param name="Id">Identificador Único do Registro PecParGestDescarteGrupo.</param>
    /// <response code="200">Requisição realizada com sucesso. Retorna mesagem de sucesso. Registro excluído.</response>
    /// <response code="412">Registro selecionado não existe. Retorna mensagem com o texto 'Nenhum registro encontrado. Refaça o filtro e tente novamente.'.</response>
    /// <response code="500">Erro Interno do Servidor. Retorna Objeto contendo Mensagem Exibível e Descrição do Erro.</response>
    [HttpDelete("ExcluiRegistro/{Id}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ExcluiRegistroPecParGestDescarteGrupo(long Id)
    {
        try
        {
            // The Id is the group's own unique identifier, not the parent settings key.
            return Ok(modulo.ExcluiRegistroPecParGestDescarteGrupo(Id));
        }
        catch (Exception ex)
        {
            var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(message.StatusCode ?? 500, message.Value);
        }
    }
}
