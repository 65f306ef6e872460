using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;

using Microsoft.AspNetCore.Mvc;

using System;

namespace MelveLin.Controllers.Fabrica.RENNOTIA;

/// <summary>
/// Routes are case-insensitive, so the RENNOTIA casing here may differ from the folder name without any
/// effect.
/// </summary>
[Route("Fabrica/RENNOTIA/ConPecasGarantiaRENNOTIA")]
[ApiController]
public partial class ConPecasGarantiaRennotiaController : ControllerBase
{
    /// <summary>
    /// Created once per controller instance, so each request gets new module objects.
    /// </summary>
    private readonly ConPecasGarantiaRennotiaModulo conPecasGarantiaRENNOTIAModulo = new();

    /// <summary>
    /// Retorna SelRegistro da tabela GER_REVENDA
    /// </summary>
    /// <param name="pFiltro">Filtro de pesquisa GER_REVENDA</param>
    /// <returns>SelRegistro da tabela GER_REVENDA</returns>
    [HttpPost("SelRegistroRevenda")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo pFiltro)
    {
        try
        {
            // The literal 10 is passed to SelRegistroGerRevenda as it stands.
            return Ok(conPecasGarantiaRENNOTIAModulo.SelRegistroGerRevenda(pFiltro, 10));
        }
        catch (Exception e)
        {
            ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(erro.StatusCode ?? 500, erro.Value);
        }
    }
}
