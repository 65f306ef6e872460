/*
 * Exposes HTTP endpoints under "Veiculos/ConsultasRelatorios/CustoVeiculo" that read and change
 * vehicle data: financial titles, costing formulas, extra expenses, optional items and packages,
 * photos, open service orders, reservations and lookup lists. Each action binds its input from the
 * route or the request body and hands it to a business module, which is usually created fresh for
 * that one call, so actions share no state and can run in any order. The result goes back as a 200
 * response. Any exception is turned into an error response by the same catch pattern in every
 * action.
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
    [Route("Veiculos/ConsultasRelatorios/CustoVeiculo")]
    [ApiController]
    public partial class ConsultaCustoVeiculoController : ControllerBase
    {

        /// <summary>
        /// The POST body is bound to the request object and passed unchanged to
        /// FinTituloModulo.ListarFinanceiroVeiculo; the list it returns becomes the 200 body.
        /// </summary>
        [HttpPost("ListarFinanceiro")]
        [ProducesResponseType(typeof(List<FinTituloSimples>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<FinTituloSimples>> ListarFinanceiro(ConsultaTitulosSimplesRequest request)
        {
            // The module is constructed inside the try, so a failure while creating it reaches the
            // same catch as a failure in the query.
            try
            {
                return Ok(new FinTituloModulo().ListarFinanceiroVeiculo(request));
            }
            catch (Exception ex)
            {
                // The shared helper maps the exception to an object carrying an optional status
                // code and a payload, which is serialized as the error body.
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // The status the helper reports is used when present; when it is null the response
                // falls back to 500. For example, a helper result of 412 is sent as 412, and a
                // null status is sent as 500.
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }


        /// Consulta registro do componente: selRegistroFormulaCusteio
        [HttpPost("SelRegistroFormulaCusteio")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFormulaCusteio(SelRegistroFormulaCusteioRequest pFiltro)
        {
            try
            {
                // The SelRegistro result is returned without Ok(...), and ActionResult<T> converts
                // it implicitly to a 200 response. The second argument is fixed at false by this
                // endpoint and cannot be changed by the caller.
                return new VeiFormulaCusteioModulo().SelRegistroFormulaCusteio(pFiltro, false);
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// Consulta registro do componente: selRegistroGerDepartamento
        [HttpPost("SelRegistroGerDepartamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerDepartamento(GerDepartamentoModuloSelRegistro filtro)
        {
            try
            {
                // The flag is overwritten on the bound filter before delegating, so any value the
                // client sent for MutiplaEscolha is ignored and false is always used.
                filtro.MutiplaEscolha = false;
                // The call goes through a static method of GerDepartamentoModulo, so unlike the
                // other actions no module instance is created here.
                return GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(filtro);
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// Consulta registro do componente: selRegistroVeiSituacao
        [HttpPost("SelRegistroVeiSituacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVeiSituacao(SelRegistroVeiSituacaoRequest pFiltro)
        {
            try
            {
                // The same kind of lookup as SelRegistroFormulaCusteio, but with the fixed second
                // argument set to true instead of false.
                return new VeiSituacaoModulo().SelRegistroVeiSituacao(pFiltro, true);
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// <summary>
        /// Besides 500, a 412 is declared, so a status of 412 reported by the exception helper is
        /// the expected way for this call to reject a filter.
        /// </summary>
        [HttpPost("ConsultaOutrasDespesas")]
        [ProducesResponseType(typeof(List<VeiOutrasDespesasModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiOutrasDespesasModel>> ConsultaOutrasDespesas(ConsultaiOutrasDespesasFiltroModel filtro)
        {
            try
            {
                return Ok(new VeiOutrasDespesasModulo().ConsultaOutrasDespesas(filtro));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpPost("RetornoFI")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> RetornoFI(ParamAbaSimulacaoResponseModel request)
        {
            try
            {
                return Ok();
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// <summary>
        /// All three values come from route segments. With [ApiController], a non-numeric empresa
        /// fails model binding and produces an automatic 400 before the action runs.
        /// </summary>
        [HttpGet("AtualizaFormulaVeiculo/{empresa}/{veiculo}/{formula}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaFormulaVeiculo(int empresa, string veiculo, string formula)
        {
            try
            {
                new VeiVeiculoModulo().AtualizaFormulaVeiculo(empresa, veiculo, formula);
                // The fixed success message is returned only when AtualizaFormulaVeiculo completes
                // without throwing. The module's own result, if any, is not passed to the client.
                return Ok("Formula atualizada com sucesso");
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ListarOpcionaisVeiculo/{chassi}")]
        [ProducesResponseType(typeof(List<VeiOpcionaisVeiculoSimplesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiOpcionaisVeiculoSimplesModel>> ListarOpcionaisVeiculo(string chassi)
        {
            try
            {
                // The chassis string from the route is the only lookup key, so no company is given
                // to this query.
                return Ok(new VeiOpcionalModeloModulo().ObterOpcionaisVeiculoPorChassi(chassi));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ObterOpcionaisConteudo/{empresa}/{modelo}/{opcional}")]
        [ProducesResponseType(typeof(List<VeiOpcionalConteudoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiOpcionalConteudoModel>> ListarOpcionaisConteudo(int empresa, string modelo, int opcional)
        {
            try
            {
                // The three route values are copied into an AlteraConteudoOpcionalModeloRequest,
                // which here serves as the query filter for
                // ObterListaVeiOpcionalConteudoComDescricao. The route says ObterOpcionaisConteudo
                // while the method is named ListarOpcionaisConteudo, and clients call the route
                // path.
                var consulta = new AlteraConteudoOpcionalModeloRequest()
                {
                    Empresa = empresa,
                    Modelo = modelo,
                    Opcional = opcional
                };
                return Ok(new VeiOpcionalConteudoModulo().ObterListaVeiOpcionalConteudoComDescricao(consulta));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ListarPacotes/{empresa}/{pacote}")]
        [ProducesResponseType(typeof(List<VeiOpcionaisVeiculoSimplesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiOpcionaisVeiculoSimplesModel>> ListarPacotes(int empresa, string pacote)
        {
            try
            {
                // Shares the result type and module with ListarOpcionaisVeiculo, but the lookup
                // key is a company and package code instead of a chassis.
                return Ok(new VeiOpcionalModeloModulo().ObterOpcionaisVeiculoPorPacote(empresa, pacote));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }


        [HttpGet("ObterFotosVeiculo/{empresa}/{veiculo}")]
        [ProducesResponseType(typeof(FotosVeiculoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FotosVeiculoModel> ObterFotosVeiculo(int empresa, string veiculo)
        {
            try
            {
                // The photo data for the company and vehicle comes back as one FotosVeiculoModel
                // rather than as a list.
                return Ok(new VeiVeiculoModulo().RetornaFotosVeiculo(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ListarOSAbertas/{empresa}/{revenda}/{chassi}")]
        [ProducesResponseType(typeof(List<OfiOrdemSevicoResumoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiOrdemSevicoResumoModel>> ListarOSAbertas(int empresa, int revenda, string chassi)
        {
            try
            {
                // Open service orders are filtered by company, revenda and chassis, all three
                // taken from the route.
                return Ok(new OfiOrdemServicoModulo().ListarOSAbertasChassi(empresa, revenda, chassi));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ListarSiteCarClick/{empresa}/{veiculo}")]
        [ProducesResponseType(typeof(List<ObservacaoCarClickModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ObservacaoCarClickModel>> ListarSiteCarClick(int empresa, string veiculo)
        {
            try
            {
                // VwbVeicSitecarclickModulo lives in the VW factory module namespace, and its
                // observations are returned as a list keyed by company and vehicle.
                return Ok(new VwbVeicSitecarclickModulo().ConsultaObservacaoCarClick(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ListarTipoReserva/{empresa}/{usuario}")]
        [ProducesResponseType(typeof(List<TipoReservaUsuarioResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<TipoReservaUsuarioResult>> ListarTipoReserva(int empresa, int usuario)
        {
            try
            {
                // The usuario segment is bound as an int, so the reservation types listed depend
                // on both the company and that numeric user.
                return Ok(new VeiTipoReservaModulo().ListaTipoReservaUsuario(empresa, usuario));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        [HttpGet("ObterDetalheReservaVeiculo/{empresa}/{veiculo}")]
        [ProducesResponseType(typeof(VeiVeiculoReservaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiVeiculoReservaModel> ObterDetalheReservaVeiculo(int empresa, string veiculo)
        {
            try
            {
                // The reservation details for one vehicle are returned as a single
                // VeiVeiculoReservaModel.
                return Ok(new VeiVeiculoModulo().ObterDadosReserva(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }

        /// <summary>
        /// This is a PUT with the cancellation parameters bound from the request body, unlike the
        /// GET lookups above that take route segments.
        /// </summary>
        [HttpPut("CancelarReservaVeiculo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CancelarReservaVeiculo(CancelarReservaRequest parametros)
        {
            try
            {
                new VeiVeiculoModulo().CancelarReserva(parametros);
                // As in AtualizaFormulaVeiculo, the confirmation text is fixed and is sent only if
                // CancelarReserva returned without an exception. Otherwise the catch below
                // supplies the status and the body.
                return Ok("Reserva do veículo cancelada com sucesso.");
            }
            catch (Exception ex)
            {
                var erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erros.StatusCode ?? 500, erros.Value);
            }
        }
    }
}
