/*
 * Backs the vehicle cost consultation screen. It loads screen parameters, lists vehicles, fills
 * lookup components, reads sale values and costing formulas, calculates and prints the vehicle
 * cost, and changes reservation data. Most actions forward their request to the single
 * ConsultaCustoVeiculoModulo held in modulo and wrap the result in a 200. The lookup actions call
 * other modules directly and return the SelRegistro object itself. Every action catches all
 * exceptions and converts them through ExceptionManager into a status code and body, using 500
 * when no code is given; nothing is logged here.
 */
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using CalculoCustoVeiculoResponseModel = Beltaro.Automotivo.Relatorios.DTO.Requests.CalculoCustoVeiculoResponseModel;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    public partial class ConsultaCustoVeiculoController
    {
        [HttpPost("ParametrosTela")]
        [ProducesResponseType(typeof(ParametrosTelaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ParametrosTelaModel> ObterParametrosTela(ObterParametrosTelaModel parametros)
        {
            // As in every action here, only the module call is inside the try, so an exception
            // from ObterParametrosTela becomes the translated status instead of propagating.
            try
            {
                return Ok(modulo.ObterParametrosTela(parametros));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("ListarVeiculos")]
        [ProducesResponseType(typeof(List<ConsultaCustoVeiculoResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaCustoVeiculoResponseModel>> ListarVeiculos(ConsultaCustoVeiculoRequestModel request)
        {
            try
            {
                // Whatever list the module produces, including an empty one, is returned with 200;
                // filtering and ordering happen entirely in the module.
                return Ok(modulo.ListarVeiculos(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// Consulta registro do componente: Registro - Opcional
        [HttpPost("SelRegistroOpcional")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroOpcional(SelRegistroModeloRequest pFiltro)
        {
            try
            {
                // Returning the SelRegistro directly relies on the implicit conversion to
                // ActionResult<SelRegistro>, which yields a 200 with that object. The true flag
                // and Selecao.Normal, cast to int, are fixed for every caller.
                return new VeiOpcionalModeloModulo().SelRegistroOpcionalVeiculoEmpresa(pFiltro, true, (int)Selecao.Normal);
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// Consulta registro do componente: selRegistroPacoteCatalogo
        [HttpPost("SelRegistroPacoteCatalogo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroPacoteCatalogo(FiltroSelRegVeiPacote pFiltro)
        {
            try
            {
                // Unlike the other lookup actions, this one calls execute on the SelRegistro
                // obtained from VeiPacoteModulo before returning it. The object sent back is
                // therefore its state after execute has run.
                SelRegistro registro = VeiPacoteModulo.SelRegistroVeiPacote(pFiltro, true, (int)Selecao.Normal);
                registro.execute();
                return registro;
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// Consulta registro do componente: selRegistroEmpresaRevenda
        [HttpPost("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(SelRegistroEmpresaRevendaUsuarioRequest pFiltro)
        {
            try
            {
                // The numeric argument, the true flag and Selecao.Normal are fixed here, so every
                // call to this lookup uses the same configuration; only the posted filter varies.
                return new GerRevendaModulo().SelRegistroBuscaEmpresaRevendaUsuario(pFiltro, 93150, true, (int)Selecao.Normal);
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// Consulta registro do componente: selRegistroVendedor
        [HttpPost("SelRegistroVendedor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedor(FatVendedorModulo pFiltro)
        {
            try
            {
                // This lookup passes Selecao.Vendedor instead of Normal and false as its last
                // flag, unlike the other lookups in this controller.
                return FatVendedorModulo.SelRegistroVendedor(pFiltro, (int)Selecao.Vendedor, false);
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("PermissoesAbaReserva")]
        [ProducesResponseType(typeof(PermissoesAbaReservaResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<PermissoesAbaReservaResponseModel> PermissoesAbaReserva(AtualizaPermissoesReservaRequest parametros)
        {
            try
            {
                // The permissions come back as the module computes them from the request; the
                // controller adds no check of its own.
                return Ok(modulo.PermissoesAbaReserva(parametros));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("InicializarAbaSimulacaoVenda")]
        [ProducesResponseType(typeof(ParamAbaSimulacaoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ParamAbaSimulacaoResponseModel> InicializarAbaSimulacaoVenda(VeiConsultaCustoRequestBasicoModel request)
        {
            try
            {
                // This action shares VeiConsultaCustoRequestBasicoModel with ObterValoresVenda and
                // ObterDadosVeiculo, so the same request shape serves all three actions.
                return Ok(modulo.InicializarAbaSimulacaoVenda(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("ObterValoresVenda")]
        [ProducesResponseType(typeof(ValoresVendaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ValoresVendaModel> ObterValoresVenda(VeiConsultaCustoRequestBasicoModel request)
        {
            try
            {
                return Ok(modulo.ObterValoresVenda(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("ObterFormulaCusteio")]
        [ProducesResponseType(typeof(VeiFormulaCusteioResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiFormulaCusteioResponseModel> ObterFormulaCusteio(VeiFormulaCusteioRequestModel request)
        {
            try
            {
                // This action only reads a costing formula; NovaFormulaCusteio below is the action
                // that asks the module for a new one.
                return Ok(modulo.ObterFormulaCusteio(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("VerificaPacoteIsValid")]
        [ProducesResponseType(typeof(PacoteIsValidResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<PacoteIsValidResponseModel> VerificaPacoteIsValid(PacoteIsValidRequestModel request)
        {
            try
            {
                // The validity verdict travels inside the response model with status 200. An
                // invalid package does not by itself produce an error status here.
                return Ok(modulo.VerificaPacoteIsValid(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("CalcularCustoVeiculo")]
        [ProducesResponseType(typeof(CalculoCustoVeiculoResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<CalculoCustoVeiculoResponseModel> CalcularCustoVeiculo(CalculoCustoVeiculoRequestModel request)
        {
            try
            {
                // The result type is the CalculoCustoVeiculoResponseModel aliased from the reports
                // DTO namespace at the top. ImprimirCustoVeiculo takes the same request model, so
                // a calculation and its printout are requested with identical input.
                return Ok(modulo.CalcularCustoVeiculo(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("NovaFormulaCusteio")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> NovaFormulaCusteio(NovaFormulaCusteioRequestModel request)
        {
            try
            {
                // The string returned by the module is sent unchanged as the 200 body.
                return Ok(modulo.NovaFormulaCusteio(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("UtilizarValorSugerido")]
        [ProducesResponseType(typeof(decimal), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<decimal> UtilizarValorSugerido(UtilizarValorSugeridoRequest request)
        {
            try
            {
                // The suggested value comes back as a bare decimal in the 200 body.
                return Ok(modulo.UtilizarValorSugerido(request));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("ObterDadosVeiculo")]
        [ProducesResponseType(typeof(VeiVeiculoDadosModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiVeiculoDadosModel> ObterDadosVeiculo(VeiConsultaCustoRequestBasicoModel request)
        {
            try
            {
                // A new VeiCompartilhado is created on each call and handed to the module with the
                // request, so no instance is reused between requests.
                return Ok(modulo.ObterDadosVeiculo(request, new VeiculoCompartilhado.VeiCompartilhado()));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ObterDadosPedidoVeiculo/{empresa}/{pedido}")]
        [ProducesResponseType(typeof(VeiDadosPedido), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiDadosPedido> ObterDadosPedidoVeiculo(int empresa, int? pedido)
        {
            try
            {
                // Both values come from the route, and a new VeiPedidoModulo is passed in on each
                // call for the module to use.
                return Ok(modulo.ObterDadosPedidoVeiculo(empresa, pedido, new VeiculoCompartilhado.Modulo.VeiPedidoModulo()));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPut("AlterarDadosReservaVeiculo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarDadosReservaVeiculo(ReservarVeiculoParamModel parametros)
        {
            try
            {
                // The module call returns nothing. Reaching the next line only means it did not
                // throw, and a fixed confirmation text is then returned.
                modulo.AlterarDadosReservaVeiculo(parametros);
                return Ok("Dados da reserva do veículo alterados com sucesso.");
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("ImprimirCustoVeiculo")]
        [ProducesResponseType(typeof(byte[]), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<byte[]> ImprimirCustoVeiculo(CalculoCustoVeiculoRequestModel request)
        {
            try
            {
                // File wraps the module's byte array with the PDF content type and the download
                // name CustoVeiculo.pdf, which marks the response as an attachment. Failures still
                // return the translated error status and body instead of a file.
                return File(modulo.ImprimirCustoVeiculo(request), "application/pdf", "CustoVeiculo.pdf");
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// <summary>
        /// One module instance is created per controller instance and shared by every action that
        /// uses modulo; the lookup actions build or call their own modules instead.
        /// </summary>
        readonly ConsultaCustoVeiculoModulo modulo = new ConsultaCustoVeiculoModulo();
    }
}
