using MelveLin.Application.Tordavo.Services;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Oficina.Services;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Model;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.AutoShop
{
    /// <summary>
    /// Controller da API para tratamentos especificos da tela de cadastro de veiculo do AUTOSHOP
    /// </summary>
    [Route("Autoshop/Cadastro/Veiculo")]
    [ApiController]
    public class VeiculoAutoShopController : ControllerBase
    {
        /// <summary>Armazenar dataset do sql</summary>
        public DataSet dataSet { get; private set; }

        /// <summary>
        /// These services and modules are created per controller instance, which means once per
        /// request, with no injection.
        /// </summary>
        private readonly CoresModulo coresModulo = new CoresModulo();
        private readonly OfiFichaSeguimentoService ofiFichaSeguimentoService = new OfiFichaSeguimentoService();
        private readonly FraVeiculoService fraVeiculoService = new FraVeiculoService();
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();




        /// <summary>
        /// Obter padrões da ficha simplificada
        /// </summary>
        /// <param name="empresa">Código da Empresa</param>
        /// <param name="revenda">Código da Revenda</param>
        /// <returns>Datatable</returns>
        [ProducesResponseType(200, Type = typeof(PadroesFichaSimplificadaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("ObterDefault/{empresa}/{revenda}")]
        public ActionResult<PadroesFichaSimplificadaResult> ObterDefault(int empresa, int revenda)
        {
            // Company and revenda come from the route as integers; a non-numeric segment does not
            // match this route.
            try
            {
                // The defaults for the simplified file come from the general follow-up module, not
                // the workshop one held in the field.
                FichaSeguimentoModulo modulo = new FichaSeguimentoModulo();

                return Ok(modulo.ObterPadroesFichaSimplificada(empresa, revenda));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


        /// <summary>
        /// Controller para carregar grid da tela de ficha simplificada
        /// </summary>
        /// <param name="request">Objeto com os parâmetros necessário para a consulta</param>
        /// <returns>Um ActionResult com o resultado da API.</returns>
        [ProducesResponseType(200, Type = typeof(IList<AutoShopOfiFichaSeguimentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterFichasSeguimento")]
        public ActionResult ObterFichasSeguimento(AutoShopFichaSeguimentoRequest request)
        {
            try
            {
                // The request is handed to the service as is; any 412 status comes from the
                // exception translation below.
                return Ok(ofiFichaSeguimentoService.ObterFichasSeguimento(request));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


        /// <summary>
        /// Controller para verificar se alguma placa já foi cadastrada ou se veio da Tordavo
        /// </summary>
        /// <param name="request">Objeto com os parâmetros necessário para a consulta</param>
        /// <returns>Um ActionResult com o resultado da API.</returns>
        [ProducesResponseType(200, Type = typeof(AutoShopOfiFichaSeguimentoModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("PlacaCadastradaOutroCliente")]
        public ActionResult PlacaCadastradaOutroCliente(AutoShopPlacaCadastradaOutroClienteRequest request)
        {
            try
            {
                // Any outcome, including the confirmation case declared as 208, is returned
                // through Ok here, so it arrives with status 200 unless the module throws.
                return Ok(ofiFichaSeguimentoModulo.PlacaCadastradaOutroCliente(request));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Controller para incluir uma ficha e um veículo
        /// </summary>
        /// <param name="request">Objeto com os parâmetros necessário para incluir a ficha</param>
        /// <returns>Um ActionResult com o resultado da API.</returns>
        [ProducesResponseType(200)]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("Incluir")]
        public ActionResult Incluir(AutoShopOfiFichaSeguimentoModel request)
        {
            try
            {
                // Vehicle data from Tordavo is merged into the request only when FraVeiculo is
                // present; the service returns the request that is used from here on.
                if (request.FraVeiculo != null)
                {
                    request = fraVeiculoService.ObterVeiculoModeloDadosTordavo(request);
                }

                // "I" marks an insert. The last flag is "S" when the vehicle came from Tordavo and
                // "N" otherwise. It is read from the request returned above, so if that service
                // cleared FraVeiculo the flag becomes "N".
                ofiFichaSeguimentoModulo.NovaFichaSeguimentoSimplificada(request, "I", (request.FraVeiculo == null) ? "N" : "S");
                // The success message is a fixed string; callers get no identifier for the new
                // record.
                return Ok("Veículo incluído com sucesso!");
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Controller para atualizar uma ficha e um veículo
        /// </summary>
        /// <param name="request">Objeto com os parâmetros necessário para atualizar a ficha</param>
        /// <returns>Um ActionResult com o resultado da API.</returns>
        [ProducesResponseType(200)]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("Atualizar")]
        public ActionResult Atualizar(AutoShopOfiFichaSeguimentoModel request)
        {
            try
            {
                // "A" marks an update. Unlike insert, no Tordavo merge happens here, so Tordavo data
                // on the request is not looked up again.
                ofiFichaSeguimentoModulo.AtualizaFichaSeguimentoSimplificada(request, "A");
                return Ok("Veículo atualizado com sucesso!");
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Controller para carregar o grid da consulta de cores paginado
        /// </summary>
        /// <param name="request">Objeto com os parâmetros necessário para a consulta</param>
        /// <returns>Um ActionResult com o resultado da API.</returns>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CoresVeiculoModels>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("RetornarConsultaCorDoVeiculoPaginado")]
        public ActionResult<SQLPaginacaoResultado<CoresVeiculoModels>> RetornarConsultaCorDoVeiculoPaginado(SQLPaginacaoRequest<FiltroCoresVeiculos, CoresVeiculosDadosAdicionais> request)
        {
            try
            {
                // Paging, filter and extra data all travel in one generic request; the module
                // returns the page along with its paging result.
                return Ok(coresModulo.RetornarConsultaCorDoVeiculoPaginado(request));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Busca registros para a tela de busca por Modelo
        /// </summary>
        /// <param name="request">Objeto com os parâmetros necessário para a consulta</param>
        /// <returns>Um ActionResult com o resultado da API.</returns>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<VeiModeloResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("RetornarConsultaModeloVeiculoPaginado")]
        public ActionResult<SQLPaginacaoResultado<VeiModeloResult>> SelRegistroVeiModeloPaginado(SQLPaginacaoRequest<FiltroVeiModelo, VeiModeloDadosAdicionais> request)
        {
            try
            {
                // The model module is created per call, unlike the colour module, which is held in
                // a field.
                VeiModeloModulo moduloVeiModelo = new VeiModeloModulo();
                return Ok(moduloVeiModelo.SelRegistroVeiModeloPaginado(request));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
