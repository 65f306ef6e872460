/*
 * Serves the Fabrica/Renault/PLRApi routes, which fall into three groups. The three Seleciona
 * endpoints each build a different module of their own per call: dealer parameters, parts groups
 * and client search. The Carga endpoints start a load process through the shared PLRApi module and
 * return the string it gives back. The two PedidoExportar endpoints take multipart form data: a
 * JSON text field and a file. They turn the JSON into a typed filter with Newtonsoft and then
 * await the module. Despite their Async suffix, the Carga actions run synchronously.
 */
using System.Threading.Tasks;
using MelveLin.Application.Fabrica.Renault;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GeralDto = MelveLin.DTO.Models.Geral;

namespace MelveLin.Controllers.Fabrica.Renault;

/// <summary>
/// Every action posts to PLRApi and reports failures as 412, as set by the HttpPostBeltaro
/// attribute argument.
/// </summary>
[Route("Fabrica/Renault/PLRApi")]
[ApiController]
public class RenIntegracaoPlrApiController : MelveLinControllerBase<RenIntegracaoPlrApiController>
{
    /// <summary>
    /// This module is shared by the import/export, Carga and PedidoExportar actions. The first
    /// three actions declare a local variable with the same name, which hides this field.
    /// </summary>
    private readonly RenIntegracaoPlrApiApplicationModulo modulo = new RenIntegracaoPlrApiApplicationModulo();

    [HttpPostBeltaro("SelecionaEmpresaRevenda", 412)]
    public ActionResult<SelRegistro> SelecionaEmpresaRevenda(SelRegistroEmpresaRevendaMarcaModel pFiltro)
    {
        // The local modulo hides the class field, so this lookup goes through RenParametroModulo
        // and never touches the PLRApi module.
        var modulo = new RenParametroModulo();
        return Ok(modulo.SelecionaEmpresaRevenda(pFiltro));
    }

    [HttpPostBeltaro("SelecionaGrupoPecas", 412)]
    public ActionResult<SelRegistro> SelecionaGrupoPecas(SelRegistroGrupoEmpRevMarcaRequest pFiltro)
    {
        var modulo = new PecasGrupoModulo();
        return Ok(modulo.SelecionaGrupoEmpRevMarca(pFiltro));
    }

    [HttpPostBeltaro("SelecionaFornecedorPadrao", 412)]
    public ActionResult<GeralDto.ConsultaClientesModel> SelecionaFornecedorPadrao(GeralDto.BuscaCliente pFiltro)
    {
        // The default-supplier lookup reuses the general client search: PostBuscaCliente receives
        // the BuscaCliente filter unchanged.
        var modulo = new ConsultaClientesModulo();
        return Ok(modulo.PostBuscaCliente(pFiltro));
    }

    [HttpPostBeltaro("CarregaDadosImportar", 412)]
    public ActionResult<PlrApiDadosImportarResponse> CarregaDadosImportar(PlrApiDadosImportarRequest pFiltro)
    {
        return Ok(modulo.CarregaDadosImportar(pFiltro));
    }

    [HttpPostBeltaro("CarregaDadosExportar", 412)]
    public ActionResult<PlrApiDadosExportarResponse> CarregaDadosExportar(PlrApiDadosExportarRequest pFiltro)
    {
        return Ok(modulo.CarregaDadosExportar(pFiltro));
    }

    [HttpPostBeltaro("CargaInicial", 412)]
    public ActionResult<string> CargaInicialAsync(PlrApiCargaInicialRequest pFiltro)
    {
        // The action returns the string from DispararProcessoCargaInicial as-is. The other Carga
        // actions below follow the same pattern, each with its own request type and Disparar
        // method.
        return Ok(modulo.DispararProcessoCargaInicial(pFiltro));
    }

    [HttpPostBeltaro("CargaAnalise", 412)]
    public ActionResult<string> CargaAnaliseAsync(PlrApiCargaAnaliseRequest pFiltro)
    {
        return Ok(modulo.DispararProcessoCargaAnalise(pFiltro));
    }

    [HttpPostBeltaro("CargaNotas", 412)]
    public ActionResult<string> CargaNotasAsync(PlrApiCargaNotasRequest pFiltro)
    {
        return Ok(modulo.DispararProcessoCargaNotas(pFiltro));
    }

    [HttpPostBeltaro("CargaVeiculo", 412)]
    public ActionResult<string> CargaVeiculoAsync(PlrApiCargaVeiculoRequest pFiltro)
    {
        return Ok(modulo.DispararProcessoCargaVeiculo(pFiltro));
    }

    [HttpPostBeltaro("CargaOrdemServico", 412)]
    public ActionResult<string> CargaOrdemServicoAsync(PlrApiCargaOrdemServicoRequest pFiltro)
    {
        return Ok(modulo.DispararProcessoCargaOrdemServico(pFiltro));
    }

    [HttpPostBeltaro("CargaLimiteCredito", 412)]
    public ActionResult<string> CargaLimiteCreditoAsync(PlrApiCargaLimiteCreditoRequest pFiltro)
    {
        return Ok(modulo.DispararProcessoCargaLimiteCredito(pFiltro));
    }

    [HttpPostBeltaro("PedidoExportar", 412)]
    public async Task<ActionResult<string>> PedidoExportarAsync([FromForm] string data, [FromForm] IFormFile file)
    {
        // The data form field must hold JSON for PlrApiExportarPedidosRequest. Malformed JSON
        // throws before the module runs. A JSON literal null gives a null filter, which is passed
        // on unchanged together with the uploaded file.
        var filtro = JsonConvert.DeserializeObject<PlrApiExportarPedidosRequest>(data);

        var resposta = await modulo.PedidoExportarAsync(filtro, file);
        return Ok(resposta);
    }

    [HttpPostBeltaro("PedidoExportarRealocacao", 412)]
    public async Task<ActionResult<string>> PedidoExportarRealocacaoAsync([FromForm] string data, [FromForm] IFormFile file)
    {
        var filtro = JsonConvert.DeserializeObject<PlrApiTransferenciaFiliaisRequest>(data);

        // This module method has no Async suffix but is awaited like PedidoExportarAsync. The same
        // rules for the JSON in data apply here.
        var resposta = await modulo.PedidoExportarRealocacao(filtro, file);
        return Ok(resposta);
    }
}
