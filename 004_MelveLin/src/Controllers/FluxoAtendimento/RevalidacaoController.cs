/*
 * Serves the revalidation steps of the attendance flow under FluxoAtendimento/Revalidacao: listing
 * revalidation records, vendors and withdrawal reasons, looking up a contact's vendor,
 * transferring a record and registering a withdrawal. Each action creates a fresh module object,
 * makes one call and wraps the result in 200. Any exception becomes a 400 whose body is just the
 * exception message, unlike the status mapping done in ResumoGeralController.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.FluxoAtendimento;

/// <summary>
/// [controller] resolves to Revalidacao, so routes read FluxoAtendimento/Revalidacao/ followed by
/// the action route.
/// </summary>
[Route("FluxoAtendimento/[controller]")]
[ApiController]
public class RevalidacaoController : ControllerBase
{
    #region ObterRevalidacao
    /// <summary>
    /// Obter a Revalidação
    /// </summary>
    [HttpPost]
    [Route(nameof(ObterRevalidacao))]
    public ActionResult<List<ResgateRevalidacaoModel>> ObterRevalidacao(ObterResgateRevalidacaoModel filtro)
    {
        try
        {
            // filtro has no binding attribute, but it is a complex type, so ApiController binds it
            // from the request body.
            CacFichaModulo cacFicha = new();
            return Ok(cacFicha.ObterResgateRevalidacao(filtro));
        }
        catch (Exception ex)
        {
            // The exception type and stack trace are dropped; callers see only the message text
            // with status 400.
            return BadRequest(ex.Message);
        }
    }
    #endregion ObterRevalidacao

    #region SelecionarVendedores
    /// <summary>
    /// Obtêm os vendedores associados ao módulo
    /// </summary>
    [HttpGet("SelecionarVendedores/{empresa}/{revenda}")]
    public ActionResult<List<FatVendedorModel>> SelecionarVendedores(int empresa, int revenda)
    {
        try
        {
            FatVendedorModulo fatVendedor = new();
            return Ok(fatVendedor.SelecionarVendedores(empresa, revenda, false, "TODOS"));
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    #endregion SelecionarVendedores

    #region TransferirFicha
    /// <summary>
    /// Busca o vendedor do contato.
    /// </summary>
    [HttpGet("ObterVendedorContato/{empresa}/{revenda}/{contato}")]
    public ActionResult<int> ObterVendedorContato(int empresa, int revenda, int contato)
    {
        try
        {
            CacProvidenciaModulo CacProvidencia = new();
            // The vendor identifier comes back as a plain int in the 200 body.
            return Ok(CacProvidencia.ObterVendedorContato(empresa, revenda, contato));
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }

    /// <summary>
    /// Transferencia ficha
    /// </summary>
    [HttpPost]
    [Route("TransferirFicha/{TipoTabela}")]
    [SwaggerRequestExample(typeof(TransferirFichaModel),
                           typeof(TransferirFichaModelExample))]
    public ActionResult<string> TransferirFicha(TransferirFichaModel pFiltro,
                                                int TipoTabela)
    {
        try
        {
            CacProvidenciaModulo CacProvidencia = new();
            // The success text is returned only if TransferirFicha finishes without throwing, and
            // the true flag is always passed.
            CacProvidencia.TransferirFicha(pFiltro, true);
            return Ok("Transferencia de ficha realizada com sucesso.");
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }
    #endregion TransferirFicha

    #region RegistrarDesistencia
    /// <summary>
    /// Mover ficha para Desistir de Renovacao.
    /// </summary>
    [HttpPost]
    [Route("RegistrarDesistencia/{TipoTabela}")]
    public ActionResult<string> RegistrarDesistencia(DesistenciaModel pFiltro,
                                                int TipoTabela)
    {
        try
        {
            DesistenciaModulo DesistenciaMod = new();
            // Nothing is read back from this call, so finishing without an exception is the only
            // success signal.
            DesistenciaMod.RegistrarDesistenciaRevalidacao(pFiltro);

            return Ok("Desistencia da ficha realizada com sucesso.");
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }
    #endregion RegistrarDesistencia

    #region SelecionarMotivo
    /// <summary>
    /// Obtêm os Motivos de Contato da Desistência
    /// </summary>
    [HttpGet("SelecionarMotivo/{empresa}/{revenda}")]
    public ActionResult<List<GerMotivoModel>> SelecionarMotivo(int empresa, int revenda)
    {
        try
        {
            GerMotivoModulo GerMotivoModulo = new();
            // The fixed arguments "V", true and false shape the reason list; only empresa and
            // revenda come from the route.
            return Ok(GerMotivoModulo.SelecionarMotivo(empresa, revenda, "V", true, false));
        }
        catch (Exception e)
        {
            return BadRequest(e.Message);
        }
    }
    #endregion SelecionarMotivo
}
