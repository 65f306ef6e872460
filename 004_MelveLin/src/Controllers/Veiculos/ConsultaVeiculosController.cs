/*
 * Serves the HTTP endpoints for vehicle stock queries: selection lists (revendas, marcas,
 * departamentos, famílias, modelos, pacotes, situações, cores, tipos de transação), stock and
 * permission lookups, vehicle reservation, searches for atendimento and propostas, and the
 * intermediate-stock agenda. Each action creates its module or utility object inside the call,
 * passes it the bound request values and returns the result wrapped in Ok. Most actions send
 * failures through ExceptionManager.RetornaMensagemDeErro and reply with the status it picks, or
 * 500 if it picks none. Three actions instead turn any failure into a 400 carrying Conexao's user
 * warning text. The actions without a try block let exceptions reach the ASP.NET Core pipeline.
 */
using System;
using System.Collections.Generic;
using MelveLin.Data;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CRMData = MelveLin.CRM.Modulo.CacInteresseModulo;
using VeiModelo = MelveLin.Veiculo.Modulo.VeiModeloModulo;
using VeiculoCompartilhado = MelveLin.VeiculoCompartilhado.Modulo.VeiAvaliacaoModulo;
using VeiculoPedido = MelveLin.VeiculoCompartilhado.Modulo.VeiPedidoModulo;

namespace MelveLin.Controllers.Veiculos;

/// <summary>
/// Every action route below is added to this prefix, so SelecionaRevenda is reached at
/// Veiculos/ConsultaVeiculos/SelecionaRevenda. Because of ApiController, complex parameters bind
/// from the body and simple ones (int, string, bool) bind from the route or the query string. An
/// invalid model is also rejected with 400 before the action body runs.
/// </summary>
[Route("Veiculos/ConsultaVeiculos")]
[ApiController]
public class ConsultaVeiculosController : MelveLinControllerBase<ConsultaVeiculosController>
{
    private readonly GerRevendaModulo moduloRevenda = new();
    /// <summary>
    /// Created by its field initializer each time the controller is constructed. SelRegistroFamilia
    /// is the only action that uses this instance; SelecionaFamilia calls a static member of
    /// VeiFamiliaModulo instead.
    /// </summary>
    private readonly VeiFamiliaModulo veiFamiliaModulo = new();

    /// <summary>
    /// This is a GET whose int comes from the {usuario} path segment. A non-numeric segment fails
    /// model binding, so the module is never called for it.
    /// </summary>
    [HttpGet]
    [Route("FuncoesNegociacoes/{usuario}")]
    [ProducesResponseType(typeof(FuncoesNegociacoesModel), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<FuncoesNegociacoesModel> FuncoesNegociacoes(int usuario)
    {
        try
        {
            // A fresh ConsultaVeiculosModulo is built for this call and dropped after it. The
            // controller keeps nothing on it between requests.
            var resultado = new ConsultaVeiculosModulo().FuncoesNegociacoes(usuario);
            return Ok(resultado);
        }
        catch (Exception exception)
        {
            // The double name is needed to reach the ExceptionManager class inside the namespace
            // of the same name. The helper returns an object with a nullable StatusCode and a
            // Value that becomes the response body.
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            // The status chosen by RetornaMensagemDeErro is used when there is one: a result
            // carrying 412 goes out as 412, and a null StatusCode falls back to 500. Every
            // try/catch action below that uses the mapper ends the same way.
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Sele Registro de revendas GestaoShowRoomPremium
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelecionaRevenda")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public IActionResult SelRegistroFiliais(SelRegistroSelecionaRevenda pFiltro)
    {
        // There is no try block here, so an exception from SelRegistroGerRevenda reaches the
        // pipeline rather than the error mapper. The result is returned as is, with no execute()
        // call in the controller.
        var result = new GerRevendaModulo().SelRegistroGerRevenda(pFiltro);
        return Ok(result);
    }

    /// <summary>
    /// Sele Registro de revendas com seleção de empresa, para a row será retornado o codigo da empresa e da revenda no campo Documento
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelRegistroEmpresaRevenda")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public ActionResult SelRegistroEmpresaRevenda(SelRegistroSelecionaRevenda pFiltro)
    {
        try
        {
            // Takes the same filter type as SelecionaRevenda but runs a different module query,
            // and unlike that action it maps failures through RetornaMensagemDeErro.
            var result = new GerRevendaModulo().SelRegistroFiliaisFormacaoPreco(pFiltro);
            return Ok(result);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Busca lista de revendas, empresas e marcas
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelRegistroEmpresaRevendaComMarca")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<SelRegistro> SelRegistroEmpresaRevendaComMarca(SelRegistroRevendaMarcaModel pFiltro)
    {
        try
        {
            // Takes a SelRegistroRevendaMarcaModel instead of the SelRegistroSelecionaRevenda
            // filter used by the two revenda actions above, and hands it to the module unchanged.
            var result = new GerRevendaModulo().SelRegistroRevendaComMarca(pFiltro);
            return Ok(result);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Busca marcas Revenda
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SelRegistroMarcaRevenda")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<SelRegistro> SelRegistroMarcaRevenda()
    {
        try
        {
            // This POST binds nothing from the request, so the list depends only on what
            // SelRegistroMarcaRevenda does on its own.
            var result = new GerMarcaModulo().SelRegistroMarcaRevenda();
            return Ok(result);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    [HttpPost]
    [Route("SelRegistroMarcaVenda")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<SelRegistro> SelRegistroMarcaVenda(BuscaSelRegistro model)
    {
        try
        {
            // The request model is forwarded unchanged, together with the fixed arguments 0 and
            // false. The returned object goes into Ok without execute() being called here.
            var result = new GerMarcaModulo().SelRegistroMarcaIndice(model, 0, false);
            return Ok(result);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Sele Registro de marcas GestaoShowRoomPremium
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelecionaMarca")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public SelRegistro SelecionaMarca(GerMarcaModulo pFiltro)
    {
        // The body binds to a whole GerMarcaModulo, but only its Selecionados property is passed
        // on. Any other property sent in the body is ignored by this action.
        var result = new GerMarcaModulo().SelRegistroMarca(pFiltro.Selecionados);
        // execute() runs on the SelRegistro before it is returned. Returning the object directly
        // makes ASP.NET Core serialize it with status 200, and with no try block any failure
        // leaves the action unmapped.
        result.execute();
        return result;
    }

    /// <summary>
    /// Sele Registro de departamentos GestaoShowRoomPremium
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelecionaDepartamento")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public SelRegistro SelecionaDepartamento(GerDepartamento pFiltro)
    {
        // The bound GerDepartamento is used as the filter for the static
        // SelRegistroGerDepartamento, with 0 and true as fixed arguments.
        var result = GerDepartamento.SelRegistroGerDepartamento(pFiltro, 0, true);
        result.execute();
        return result;
    }

    /// <summary>
    /// Sele Registro de familia GestaoShowRoomPremium
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelecionaFamilia")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public SelRegistro SelecionaFamilia(FiltroSelRegVeiFamilia pFiltro)
    {
        // This is a static call on the VeiFamiliaModulo type; the veiFamiliaModulo field plays no
        // part on this path.
        var result = VeiFamiliaModulo.SelRegistroFamilia(pFiltro);
        result.execute();
        return result;
    }

    /// <summary>
    /// Sele Registro de modelo GestaoShowRoomPremium
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelecionaModelo")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public ActionResult<SelRegistro> SelecionaModelo(FiltroSelRegVeiModelo pFiltro)
    {
        // The SelRegistro is returned where ActionResult<SelRegistro> is declared. The implicit
        // conversion wraps it in an object result with status 200.
        var result = new VeiModeloModulo().SelRegistroVeiModelo(pFiltro);
        result.execute();
        return result;
    }

    /// <summary>
    /// Sele Registro de pacote GestaoShowRoomPremium
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelecionaPacote")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public SelRegistro SelecionaPacote(FiltroSelRegVeiPacote pFiltro)
    {
        // The module's SelRegistro is returned without execute() being called here, unlike the
        // neighbouring Seleciona actions. true and 0 are fixed arguments.
        return VeiPacoteModulo.SelRegistroVeiPacote(pFiltro, true, 0);
    }

    /// <summary>
    /// Sele Registro de pacote de situaçao GestaoShowRoomPremium
    /// </summary>
    /// <param name="veiSituacao"></param>
    [HttpPost]
    [Route("SelecionaSituacaoEstoque")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public SelRegistro SelecionaSituacaoEstoque(VeiSituacao veiSituacao)
    {
        // The VeiSituacao from the body is both the filter and the type that owns the static
        // selector. true is a fixed argument, and execute() runs before the object is returned.
        var result = VeiSituacao.SelRegistroVeiSituacao(veiSituacao, true);
        result.execute();
        return result;
    }

    /// <summary>
    /// Sele Registro de cor Externa
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelRegistroVeiCorExterna")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public ActionResult<SelRegistro> SelRegistroVeiCorExterna(VeiCorModulo pFiltro)
    {
        // The module is created outside the try, so only failures in the selection and in
        // execute() go through the error mapper. The request itself binds to a separate
        // VeiCorModulo, which serves as the filter.
        var modulo = new VeiCorModulo();

        try
        {
            // Three fixed true flags are passed for the external colour list; the interior colour
            // action below passes two.
            var retorno = modulo.SelRegistroVeiCor(pFiltro, true, true, true);
            retorno.execute();
            return Ok(retorno);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Sele Registro de cor interna
    /// </summary>
    /// <param name="pFiltro"></param>
    [HttpPost]
    [Route("SelRegistroVeiCorInterna")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public ActionResult<SelRegistro> SelRegistroVeiCorInterna(VeiCorModulo pFiltro)
    {
        var modulo = new VeiCorModulo();

        try
        {
            // Same shape as the external colour action, but it calls SelRegistroVeiCorInterna with
            // two fixed true flags and runs execute() before wrapping the result in Ok.
            var retorno = modulo.SelRegistroVeiCorInterna(pFiltro, true, true);
            retorno.execute();
            return Ok(retorno);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Consultar estoque
    /// </summary>
    /// <param name="pFiltros"></param>
    [HttpPost]
    [Route("ConsultarEstoque")]
    [ProducesResponseType(typeof(List<ResultadoBuscaEstoqueIntermediario>), 200)]
    [ProducesResponseType(typeof(string), 400)]
    [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
    public ActionResult<ResultadoBuscaEstoqueIntermediario> ConsultarEstoque(ConsultaVeiculosModel pFiltros)
    {
        try
        {
            // Any failure here becomes a 400, even one the error mapper would give another status.
            // Callers therefore always see 400 with a warning text, never the mapped status.
            var resultado = new ConsultaVeiculosModulo().ConsultarEstoque(pFiltros);
            return Ok(resultado);
        }
        catch (Exception e)
        {
            // Conexao.GetInstance() is reached only on this failure path. The body is the warning
            // text rather than a BeltaroExceptionModel, which matches the string type declared for
            // 400.
            return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
        }
    }

    /// <summary>
    /// Obtem a permissão de campos de consulta de veiculos
    /// </summary>
    /// <param name="pFiltros"></param>
    [HttpPost]
    [Route("PermissaoCamposConsultaEstoque")]
    public ActionResult<PermissaoCamposConsultaVeiculosModel> PermissaoCamposConsultaEstoque(
        FiltroPermissaoCamposConsultaVeiculosModel pFiltros)
    {
        try
        {
            // The filter model is forwarded unchanged. Errors return 400 with the Conexao warning
            // text, as in ConsultarEstoque, and not the mapped status used by the next action.
            var resultado = new ConsultaVeiculosModulo().PermissaoCamposConsultaEstoque(pFiltros);
            return Ok(resultado);
        }
        catch (Exception e)
        {
            return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
        }
    }

    /// <summary>
    /// Obtem a permissão de campos de consulta de veiculos do estoque intermediario
    /// </summary>
    /// <param name="request"></param>
    [HttpPost]
    [Route("ObterInputsVisiveisEstoqueIntermediario")]
    [ProducesResponseType(typeof(PermissaoCamposConsultaEstoqueIntermediarioModel), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<PermissaoCamposConsultaEstoqueIntermediarioModel> ObterInputsVisiveisEstoqueIntermediario(
        ObterInputsEstoqueIntermediarioRequest request)
    {
        try
        {
            // The request goes to the module unchanged, and the module decides which inputs are
            // visible. Failures use RetornaMensagemDeErro, not the 400 warning path of the
            // permission action above.
            var resultado = new ConsultaVeiculosModulo().ObterInputsVisiveisEstoqueIntermediario(request);
            return Ok(resultado);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// This GET takes all three keys from path segments. For example,
    /// ObterUltimoInteresseCliente/1/2/3 binds empresa 1, revenda 2 and cliente 3.
    /// </summary>
    [HttpGet]
    [Route("ObterUltimoInteresseCliente/{empresa}/{revenda}/{cliente}")]
    [ProducesResponseType(typeof(UltimoInteresseClienteModel), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<UltimoInteresseClienteModel> ObterUltimoInteresseCliente(int empresa, int revenda, int cliente)
    {
        try
        {
            // A new CacInteresseModulo, named through the CRMData alias, is passed to the module
            // as its ICacInteresseModulo dependency. The interest lookup therefore gets a fresh
            // CRM module on every call.
            var result = new ConsultaVeiculosModulo().ObterUltimoInteresseCliente(empresa, revenda, cliente,
                (ICacInteresseModulo)new CRMData());
            return Ok(result);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// The segment names Empresa and Veiculo match the parameter names. Veiculo is a string, so any
    /// segment text is accepted and passed on without conversion.
    /// </summary>
    [HttpGet]
    [Route("VeiculoReservado/{Empresa}/{Veiculo}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult VeiculoReservado(int Empresa, string Veiculo)
    {
        try
        {
            // This check uses VeiVeiculoModulo rather than ConsultaVeiculosModulo, and whatever it
            // returns becomes the 200 body.
            var retorno = new VeiVeiculoModulo().VeiculoReservado(Empresa, Veiculo);
            return Ok(retorno);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// The FiltroReservarModel for this POST comes from the body. The declared 412 can only reach
    /// the client through the error mapper in the catch.
    /// </summary>
    [HttpPost]
    [Route("ReservarVeiculo")]
    [ProducesResponseType(typeof(ResultadoReservaModel), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<ResultadoReservaModel> ReservarVeiculo(FiltroReservarModel pFiltros)
    {
        try
        {
            // The reservation itself goes through ConsultaVeiculosModulo, while the reservation
            // check above uses VeiVeiculoModulo. Its ResultadoReservaModel is returned as the
            // body.
            var retorno = new ConsultaVeiculosModulo().ReservarVeiculo(pFiltros);
            return Ok(retorno);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Altera Observacao Reserva Veiculo
    /// </summary>
    /// <param name="pFiltros"></param>
    [HttpPost]
    [Route("AtualizarObservacaoReservaVeiculo")]
    public ActionResult AtualizarObservacaoReservaVeiculo(FiltroObservacaoReservaModel pFiltros)
    {
        try
        {
            // The module call returns nothing to inspect. Success is signalled only by the fixed
            // message text in the 200 body.
            new ConsultaVeiculosModulo().AtualizarObservacaoReservaVeiculo(pFiltros);
            return Ok("Observação atualizada com sucesso");
        }
        catch (Exception e)
        {
            // Same 400-with-warning handling as ConsultarEstoque. Clients of this action never
            // receive the BeltaroExceptionModel shape.
            return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
        }
    }

    #region TipoTransação

    /// <summary>
    /// Sele Registro de transacoesDevolucoesVenda
    /// </summary>
    /// <param name="tipoTransacao"></param>
    [HttpPost]
    [Route("SelRegistroTransacoesDevolucoesVenda")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult SelRegistroTransacoesDevolucoesVenda(FatTipoTransacao tipoTransacao)
    {
        try
        {
            // The static FatTipoTransacao selector receives the bound object as its filter, plus
            // the fixed arguments 1 and false. execute() then runs before the result is returned.
            var retorno = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 1, false);
            retorno.execute();
            return Ok(retorno);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Obter os veiculos negociados e reservados no progresso por vendedor
    /// </summary>
    /// <param name="parametros"></param>
    [HttpPost]
    [Route("ObterVeiculosNegociadosReservadosPorVendedor")]
    [ProducesResponseType(typeof(List<VendedoresNegociadosReservadosResult>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<VendedoresNegociadosReservadosResult>> ObterVeiculosNegociadosPorVendedor(
        VendedorVeiculosReservadosNegociadosRequest parametros)
    {
        try
        {
            // The action name differs from its route: the route
            // ObterVeiculosNegociadosReservadosPorVendedor reaches
            // ObterVeiculosNegociadosPorVendedor, which calls the module method named after the
            // route.
            var veiculos = new ConsultaVeiculosModulo().ObterVeiculosNegociadosReservadosPorVendedor(parametros);
            return Ok(veiculos);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion TipoTransação

    #region Familia

    /// <summary>
    /// Sele Registro de familia
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <param name="Empresa"></param>
    [HttpPost]
    [Route("SelRegistroFamilia")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<SelRegistro> SelRegistroFamilia(FiltroSelRegVeiFamilia pFiltro, int Empresa)
    {
        try
        {
            // pFiltro binds from the body and the int Empresa from the query string, as in
            // SelRegistroFamilia?Empresa=5. A missing Empresa reaches the module as 0. The lookup
            // runs on the veiFamiliaModulo field.
            return Ok(veiFamiliaModulo.SelRegistroFamiliaPorEmpresa(pFiltro, Empresa));
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion Familia

    #region Atendimento

    /// <summary>
    /// Consulta os veiculos para o interesse do atendimento
    /// </summary>
    /// <param name="pFiltros"></param>
    [HttpPost]
    [Route("ConsultarVeiculosAtendimento")]
    [ProducesResponseType(typeof(List<VeiculoAtendimentoModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<VeiculoAtendimentoModel>> ConsultarVeiculosAtendimento(
        FiltroConsultaVeiculosExibicaoModel pFiltros)
    {
        try
        {
            // The list built by the module is sent directly as the 200 body. The 412 declared
            // above can only come from the error mapper.
            return Ok(new ConsultaVeiculosModulo().ConsultarVeiculosAtendimento(pFiltros));
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion Atendimento

    #region Proposta

    /// <summary>
    /// Consulta os veiculos para a proposta
    /// </summary>
    /// <param name="pFiltros"></param>
    [HttpPost]
    [Route("ConsultarVeiculosProposta")]
    [ProducesResponseType(typeof(List<VeiConsultaVeiculoModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<VeiConsultaVeiculoModel>> ConsultarVeiculosProposta(VeiFiltroConsultaVeiculoModel pFiltros)
    {
        try
        {
            // All collaborators are created per call and injected into the module.
            // VeiAvaliacaoModulo is built with null, so this path must not need whatever that
            // constructor argument supplies.
            return Ok(new ConsultaVeiculosModulo().ConsultarVeiculosProposta(pFiltros,
                new VeiculoCompartilhado.Modulo.VeiAvaliacaoModulo(null),
                new VeiBolsaVeiculoModulo(),
                new VeiculoPedido(),
                new VeiVeiculoModulo()));
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion Proposta

    #region Nova proposta

    /// <summary>
    /// Consultar veiculos para propostas
    /// </summary>
    [HttpPost]
    [Route("ConsultarVeiculosNovaProposta")]
    [ProducesResponseType(typeof(List<VeiPropostaClienteVeiculoModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<VeiPropostaClienteVeiculoModel>> ConsultarVeiculosNovaProposta(
        VeiFiltroConsultaVeiculoNovaPropostaModel pFiltros)
    {
        try
        {
            // The search runs in VeiPropostaModulo rather than ConsultaVeiculosModulo. null is
            // passed as the second argument, so this path runs without whatever that argument
            // would supply.
            var resultado = new VeiPropostaModulo().ObterPropostaClienteVeiculo(pFiltros, null);
            return Ok(resultado);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion Nova proposta

    #region GestaoComercialVeiculos

    /// <summary>
    /// Obter os veiculos reservados e negociados de um vendedor no progresso
    /// </summary>
    /// <param name="parametros"></param>
    /// <param name="nomeVendedor"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("ObterVeiculosPorVendedor")]
    [ProducesResponseType(typeof(List<VeiculosReservadosProgresso>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<VeiculosReservadosProgresso>> ObterVeiculosPorVendedor(
        VendedorVeiculosReservadosNegociadosRequest parametros, string nomeVendedor)
    {
        try
        {
            // parametros comes from the body and nomeVendedor, a plain string, from the query
            // string. The request type is the same as in
            // ObterVeiculosNegociadosReservadosPorVendedor, but it feeds a different module
            // method.
            var veiculos = new ConsultaVeiculosModulo().ObterVeiculosPorVendedor(parametros, nomeVendedor);
            return Ok(veiculos);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion GestaoComercialVeiculos

    #region ConsultaMultiEmpresa

    /// <summary>
    /// Obtem empresa selecionada pelo usuario
    /// </summary>
    /// <param name="EmpresarevendaSelecionada"></param>
    [HttpPost]
    [Route("SeparaEmpresaDaRevendaSelecionada")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> BuscaSomenteEmpresaUnica(string EmpresarevendaSelecionada)
    {
        try
        {
            // The single string binds from the query string, even though this is a POST, and is
            // handed to FuncoesGeraisUtils. The route name SeparaEmpresaDaRevendaSelecionada
            // differs from the method name.
            return Ok(new FuncoesGeraisUtils().BuscaSomenteEmpresaUnica(EmpresarevendaSelecionada));
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion ConsultaMultiEmpresa

    #region EstoqueIntermediario

    /// <summary>
    /// Obtem todos os processos da agenda
    /// </summary>
    [HttpGet]
    [Route("AgendaProcessos/ObterLista")]
    [ProducesResponseType(typeof(List<VeiAgendaConsultaEstoqueIntermediario>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<VeiAgendaConsultaEstoqueIntermediario>> ObterListaAgendaProcessos()
    {
        try
        {
            // This GET takes no parameters, and the module returns the list of agenda processes as
            // the body.
            var resultado = new ConsultaVeiculosModulo().ObterListaAgendaProcessos();
            return Ok(resultado);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    /// <summary>
    /// Insert processo da agenda
    /// </summary>
    /// <param name="agendaProcesso"></param>
    [HttpPost]
    [Route("AgendaProcessos/Gravar")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> GravarAgendaProcesso(VeiAgendaConsultaEstoqueIntermediario agendaProcesso,
        bool forcarAlteracaoDoMetodo)
    {
        try
        {
            // agendaProcesso binds from the body and forcarAlteracaoDoMetodo from the query
            // string; that flag is false when absent. Both go to the module unchanged, and its
            // string result becomes the body.
            var resultado = new ConsultaVeiculosModulo().GravarAgendaProcesso(agendaProcesso, forcarAlteracaoDoMetodo);
            return Ok(resultado);
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion EstoqueIntermediario

    #region Atendimento Ativo

    /// <summary>
    ///     Inicializa um atendimento sem veiculos.
    /// </summary>
    /// <param name="clienteContato">Número do cliente/contato.</param>
    /// <param name="contatoOrigem">Código para a origem de contato.</param>
    [HttpGetBeltaro("InicializaPropostaSemVeiculo/{clienteContato}/{contatoOrigem}")]
    public ActionResult<InicializaPropostaSemVeiculoResult> InicializaPropostaSemVeiculo(int clienteContato,
        int contatoOrigem)
    {
        // There is no catch here, so errors are left to the pipeline instead of
        // RetornaMensagemDeErro. Routing and the verb come from HttpGetBeltaro, not from a
        // separate Route attribute.
        var resultado = new ConsultaVeiculosModulo().InicializaPropostaSemVeiculo(clienteContato, contatoOrigem);
        // The result of InicializaPropostaSemVeiculo becomes the 200 body. Both path integers were
        // forwarded to the module unchanged.
        return Ok(resultado);
    }

    #endregion Atendimento Ativo

    #region Categoria

    /// <summary>
    /// Obtem categoria do veiculo
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="modelo"></param>
    [HttpPost]
    [Route("ObterCategoriaVeiculoModelo")]
    [ProducesResponseType(typeof(int), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<int> ObterCategoriaVeiculoModelo(int empresa, string modelo)
    {
        try
        {
            // empresa and modelo are simple types, so even on this POST they bind from the query
            // string. A missing empresa arrives as 0, and the module's int category is returned as
            // the body.
            return Ok(new ConsultaVeiculosModulo().ConsultarCategoriaVeiculoModelo(empresa, modelo));
        }
        catch (Exception exception)
        {
            var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
            return StatusCode(result.StatusCode ?? (int)StatusCodes.Status500InternalServerError, result.Value);
        }
    }

    #endregion Categoria
}
