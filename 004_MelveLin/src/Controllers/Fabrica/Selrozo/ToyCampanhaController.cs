using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    /// <summary>
    /// Every action is a thin wrapper over a module class and catches all exceptions, so no
    /// exception leaves this controller unhandled; a failure becomes an error response instead.
    /// </summary>
    [Route("Fabrica/Selrozo/CampanhaTDOS")]
    [ApiController]

    public class ToyCampanhaController : ControllerBase
    {
        [HttpGet]
        [Route("Parametros")]
        public ActionResult<List<ToyParametroCampanhaTDosModel>> Parametros()
        {
            try
            {
                List<ToyParametroCampanhaTDosModel> resut = ToyParametroModulo.RetornaParametrosEmpresasBuscaCampanhaTDOS();
                return Ok(resut);
            }
            catch (Exception ex)
            {
                // Errors here become 400 with a user warning message, unlike the later actions,
                // which let ExceptionManager pick the status code; clients must handle both
                // shapes.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(ex));
            }
        }

        [HttpGet]
        [Route("TesteIntegracaoCampanhaTDOS")]
        public ActionResult<List<ToyCampanhaClientes>> TesteIntegracaoCampanhaTDOS()
        {
            try
            {
                // A new module instance is created per request, so no state is shared between
                // calls through this controller.
                List<ToyCampanhaClientes> result = new ToyCampanhaModulo().GetToyCampanhas();
                return Ok(result);
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(ex));
            }
        }

        /// <summary>
        /// This is a GET, yet it calls GravaToyCampanhas, whose name says it writes; treat repeated
        /// calls as repeated writes.
        /// </summary>
        [HttpGet]
        [Route("GravaToyCampanhas")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> GravaToyCampanhas()
        {
            try
            {
                string result = new ToyCampanhaModulo().GravaToyCampanhas();

                return Ok(result);
            }
            catch (Exception ex)
            {
                // ExceptionManager decides the status code (for example 412 when there are no
                // records); when it gives none, the response falls back to 500.
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The body is the error model from ExceptionManager, not the raw exception,
                // matching the declared BeltaroExceptionModel response type.
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }


        [HttpPost]
        [Route("ObterToyCampanhas")]
        [ProducesResponseType(typeof(List<GridToyCampanhaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<GridToyCampanhaModel>> ObterToyCampanhas(FiltrosToyCampanhaModel Filtros)
        {
            try
            {
                var result = new ToyCampanhaModulo().ObterToyCampanha(Filtros);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        [HttpPost]
        [Route("ObterToyCampanhaClientes")]
        [ProducesResponseType(typeof(List<GridToyCampanhaClienteModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<GridToyCampanhaClienteModel>> ObterToyCampanhaClientes(FiltrosToyCampanhaClienteModel Filtros)
        {
            try
            {
                var result = new ToyCampanhaClienteModulo().ObterUsuarioToyCampanhaCliente(Filtros);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        [HttpPost]
        [Route("ObterVendedoresToyCampanhas")]
        [ProducesResponseType(typeof(List<VendedorToyCampanhaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<VendedorToyCampanhaModel>> ObterVendedoresToyCampanhas(FiltrosVendedoresToyCampanhaModel Filtros)
        {
            try
            {
                // Only Empresa, Revenda and Campanha from the filter model are passed on; a null
                // Filtros would throw here and come back through ExceptionManager.
                var result = new ToyCampanhaModulo().ObterVendedoresToyCampanhas(Filtros.Empresa, Filtros.Revenda, Filtros.Campanha);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        [HttpPost]
        [Route("AtualizaFicha")]
        public ActionResult<int> AtualizaFicha(ToyCampanhaClienteFichaUpdateModel UpdateModel)
        {
            try
            {
                // The int from UpdateFicha is returned as is; a failure is returned as 400 with a
                // warning message, not through ExceptionManager.
                return Ok(new ToyCampanhaClienteModulo().UpdateFicha(UpdateModel));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(ex));
            }
        }

        /// <summary>
        /// Retorna as origens de trafego cadastradas de acordo com a empresa.
        /// 
        /// Retorna status 200 com a lista de origens de tráfego.
        /// Retorna status 412 quando não existem registros para os filtros então a mensagem será amigável para o usuário.
        /// Retorna status 400 tratado quando ocorrem problemas na request por exemplo as colunas e/ou parâmetros são inválidos.
        /// Retorna status 500 tratado com a mensagem de erro caso algo de errado aconteça no backend.
        /// </summary>
        [HttpGet]        
        [Route("SelecionarOrigemTrafego/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<DTO.Models.CRM.CacOrigemTrafegoModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<DTO.Models.CRM.CacOrigemTrafegoModel>> SelecionarOrigemTrafego(int Empresa, int Revenda)
        {
            try
            {                
                // Empresa and Revenda come from the route and must bind as ints; a non-numeric
                // segment fails routing or model binding before this code runs.
                return Ok(new ToyCampanhaModulo().SelecionarOrigemTrafego(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        /// <summary>
        /// Retorna os usuários para o dropdown de vendedores.
        /// 
        /// Retorna status 200 com a lista de vendedores.
        /// Retorna status 412 quando não existem registros para os filtros então a mensagem será amigável para o usuário.
        /// Retorna status 400 tratado quando ocorrem problemas na request por exemplo as colunas e/ou parâmetros são inválidos.
        /// Retorna status 500 tratado com a mensagem de erro caso algo de errado aconteça no backend.
        /// </summary>
        [HttpGet]        
        [Route("SelecionarVendedores/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(typeof(List<DTO.Models.Fabrica.Selrozo.FatVendedorCampanhaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<DTO.Models.Fabrica.Selrozo.FatVendedorCampanhaModel>> SelecionarVendedores(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // Usuario is passed along with Empresa and Revenda, so the seller list can differ
                // per user for the same dealer.
                return Ok(new ToyCampanhaClienteModulo().SelecionarVendedores(Empresa, Revenda, Usuario));
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        /// <summary>
        /// Retorna o total de prospecções pendentes.
        /// 
        /// Retorna status 200 com a quantidade de prospecções.
        /// Retorna status 412 quando não existem registros para os filtros então a mensagem será amigável para o usuário.
        /// Retorna status 400 tratado quando ocorrem problemas na request por exemplo as colunas e/ou parâmetros são inválidos.
        /// Retorna status 500 tratado com a mensagem de erro caso algo de errado aconteça no backend.
        /// </summary>
        [HttpGet]        
        [Route("QuantidadeProspeccoesPendentes/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(typeof(int), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<int> QuantidadeProspeccoesPendentes(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // The count is returned as a plain int in the body.
                return Ok(new ToyCampanhaClienteModulo().QuantidadeProspeccoesPendentes(Empresa, Revenda, Usuario));
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        /// <summary>
        /// Retorna o código do cliente com base nos dados informados.
        /// 
        /// Retorna status 200 com o código do cliente.
        /// Retorna status 412 quando não existem registros para os filtros então a mensagem será amigável para o usuário.
        /// Retorna status 400 tratado quando ocorrem problemas na request por exemplo as colunas e/ou parâmetros são inválidos.
        /// Retorna status 500 tratado com a mensagem de erro caso algo de errado aconteça no backend.
        /// </summary>
        [HttpPost]        
        [Route("BuscarCliente")]
        [ProducesResponseType(typeof(int), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<int> BuscarCliente(DadosClienteCampanhaModel Filtros)
        {
            try
            {
                // On success the body is only the customer code; the 412 case from
                // ExceptionManager covers a search with no match.
                return Ok(new ToyCampanhaClienteModulo().BuscarCliente(Filtros));
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }
    }
}
