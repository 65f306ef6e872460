/*
 * Exposes three POST endpoints for vehicle stock lookup: loading the stock query filters,
 * searching vehicles and keeping a vehicle reservation. Each builds a fresh
 * VeiConsultaEstoqueModulo and returns its result as 200. Any exception becomes a 400 whose body
 * is Conexao's warning message, built from the exception text alone.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Cadastro;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.Veiculos;

[Route(rota)]
[ApiController]
public class VeiConsultaEstoqueController : ControllerBase
{
    /// <summary>
    /// Used by the class-level Route attribute, so endpoints resolve as, for example,
    /// VeiConsultaEstoque/BuscarVeiculos.
    /// </summary>
    private const string rota = "VeiConsultaEstoque/";

    [HttpPost]
    [Route("carregarFiltrosConsultaEstoque")]
    [SwaggerRequestExample(typeof(FiltroResultadoEstoqueModel), typeof(FiltroResultadoEstoqueModelExample))]
    public ActionResult<ResultadoEstoqueModel> carregarFiltrosConsultaEstoque(FiltroResultadoEstoqueModel pFiltro)
    {
        try
        {
            // Only Empresa is taken from the posted filter; the module receives no other field of
            // it.
            return Ok(new VeiConsultaEstoqueModulo().FiltrosConsultaEstoque(pFiltro.Empresa));
        }
        catch (Exception e)
        {
            return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(e.Message));
        }
    }

    [HttpPost]
    [Route("BuscarVeiculos")]
    [SwaggerRequestExample(typeof(FiltroBuscarVeiculosModel), typeof(FiltroBuscarVeiculosModelExample))]
    public ActionResult<ResultadoBuscarVeiculosModel> BuscarVeiculos(FiltroBuscarVeiculosModel pFiltro)
    {
        try
        {
            return Ok(new VeiConsultaEstoqueModulo().BuscarVeiculos(pFiltro));
        }
        catch (Exception e)
        {
            return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(e.Message));
        }
    }

    [HttpPost]
    [Route("ManterReservaVeiculo")]
    [SwaggerRequestExample(typeof(ManterReservaModel), typeof(ManterReservaModelExample))]
    public ActionResult<ResultadoManterReservaModel> ManterReservaVeiculo(ManterReservaModel pFiltro)
    {
        try
        {
            // As in BuscarVeiculos, the whole request model is passed on. The
            // SwaggerRequestExample attribute only supplies a sample body for the Swagger page.
            return Ok(new VeiConsultaEstoqueModulo().ManterReservaVeiculo(pFiltro));
        }
        catch (Exception e)
        {
            return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(e.Message));
        }
    }

}
