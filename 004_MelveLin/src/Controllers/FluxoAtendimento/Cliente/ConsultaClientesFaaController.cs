/*
 * ASP.NET Core API controller for the FAA attendance flow. It exposes POST endpoints for client
 * search, contact inclusion, client history, lookup lists for client, vehicle and interest-profile
 * fields, vehicle and interest records, and bolsa updates. Most actions hand their request
 * straight to one ConsultaClientesFaaModulo held in a field and wrap the result in Ok. A few
 * create another module on each call. Only the first four actions catch exceptions and turn them
 * into a status code and body through ExceptionManager.RetornaMensagemDeErro. The rest let
 * failures propagate out of the action unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.FluxoAtendimento.Cliente
{
    /// <summary>
    /// Controller responsável pelo tratamento (entrada e saída) de consultas de Clientes FAA.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ConsultaClientesFaaController : MelveLinControllerBase<ConsultaClientesFaaController>
    {
        /// <summary>
        /// Must be a constant because it is used as an attribute argument, so every action's route
        /// resolves under FluxoAtendimento/ConsultaClientesFaa/.
        /// </summary>
        private const string rota = "FluxoAtendimento/ConsultaClientesFaa";
        /// <summary>
        /// Created with the controller, and ASP.NET Core's default activator builds a controller
        /// per request, so this module instance is not reused across requests.
        /// </summary>
        private readonly ConsultaClientesFaaModulo modulo = new ConsultaClientesFaaModulo();

        /// <summary>
        /// Sends the search parameters to PesquisaClientesFaa and returns the matching clients with
        /// 200.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultaClientes")]
        [ProducesResponseType(typeof(List<ResultadoConsultaClientesFaaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ResultadoConsultaClientesFaaModel>> ConsultaClientes(ParametrosConsultaClientesFaaModel consulta)
        {
            try
            {
                return Ok(modulo.PesquisaClientesFaa(consulta));
            }
            catch (Exception ex)
            {
                // Every caught exception, of any type, is converted here into a status code and a
                // response value.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when the converted result carries no status code.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Verifica se o contato pode ser cadastrado.
        /// </summary>
        /// <param name="model">Objeto com informações de contato</param>
        /// <returns>True ou exception</returns>
        [AcceptVerbs("POST")]
        [Route("PodeIncluirNovoContato")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> PodeIncluirNovoContato(IncluirNovoContatoModel model)
        {
            try
            {
                // A true answer returns 200 with a text message. A false answer throws a
                // BeltaroException built with 412, which the catch below converts like any other
                // exception, so "cannot include" reaches the client as an error response.
                if (modulo.PodeIncluirNovoContato(model))
                    return Ok("O contato pode ser incluído.");
                else
                    throw new BeltaroException("O contato não pode ser incluído.", null, 412, "", null);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Inclui um novo contato no cliente pessoa selecionado.
        /// </summary>
        /// <param name="clienteSelecionado">Código do Cliente</param>
        /// <returns>True ou exception</returns>
        [AcceptVerbs("POST")]
        [Route("IncluirNovoContato")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> IncluirNovoContato(int usuarioAplicacao, int clienteSelecionado, [FromBody]CacContatoFAAModel model)
        {
            try
            {
                // With ApiController, the two int parameters bind from the query string and only
                // the contact model comes from the body. Success returns a confirmation text, and
                // any failure inside the module goes to the catch block.
                modulo.IncluirNovoContato(usuarioAplicacao, clienteSelecionado, model);
                return Ok("O contato foi encaminhado com sucesso..");

            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Client history comes from a different module than the rest of this controller.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaHistoricoCliente")]
        [ProducesResponseType(typeof(List<HistoricoClienteRetorno>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult BuscaHistoricoCliente([FromBody]HistoricoClienteConsulta filtro)
        {
            try
            {
                // This local shadows the field of the same name, so this action uses a fresh
                // CacProvidenciaModulo rather than the FAA module.
                CacProvidenciaModulo modulo = new CacProvidenciaModulo();
                return Ok(modulo.BuscaHistoricoCliente(filtro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        // CONSULTA DE INFORMAÇÕES DO CLIENTE Inicio
        [HttpPostBeltaro("SelRegistroFormaContato")]
        public ActionResult<SelRegistro> SelRegistroFormaContato(SelRegistroEmpModel request)
        {
            // From here on, actions have no try/catch, so an exception from the module is not
            // converted by ExceptionManager in this controller.
            return Ok(modulo.SelRegistroFormaContato(request));
        }

        /// <summary>
        /// Like the other lookups, returns the module's SelRegistro unchanged, filtered by the
        /// fields of the request model.
        /// </summary>
        [HttpPostBeltaro("SelRegistroOrigemTrafego")]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(SelRegistroEmpModel request)
        {
            return Ok(modulo.SelRegistroOrigemTrafego(request));
        }
        // CONSULTA DE INFORMAÇÕES DO CLIENTE Fim

        // CONSULTA DE INFORMAÇÕES DO VEÍCULO Inicio
        [HttpPostBeltaro("SelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarca(SelRegistroBaseModel request)
        {
            // The vehicle lookups form a chain of request models: marca results feed a marca-based
            // request for familia, and familia feeds the modelo lookup.
            return Ok(modulo.SelRegistroMarca(request));
        }

        [HttpPostBeltaro("SelRegistroFamilia")]
        public ActionResult<SelRegistro> SelRegistroFamilia(SelRegistroMarcaModel request)
        {
            return Ok(modulo.SelRegistroFamilia(request));
        }

        [HttpPostBeltaro("SelRegistroModelo")]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroFamiliaFaaModel request)
        {
            // Modelo is served by VeiVeiculoModulo, not by the controller's FAA module.
            return Ok(new VeiVeiculoModulo().SelRegistroModelo(request));
        }

        [HttpPostBeltaro("SelRegistroPacote")]
        public ActionResult<SelRegistro> SelRegistroPacote(SelRegistroModeloModel request)
        {
            // Pacote is filtered by the modelo-based request model.
            return Ok(modulo.SelRegistroPacote(request));
        }

        [HttpPostBeltaro("SelRegistroCor")]
        public ActionResult<SelRegistro> SelRegistroCor(SelRegistroEmpModel request)
        {
            return Ok(modulo.SelRegistroCor(request));
        }

        [HttpPostBeltaro("SelRegistroCombustivel")]
        public ActionResult<SelRegistro> SelRegistroCombustivel(SelRegistroBaseModel request)
        {
            return Ok(modulo.SelRegistroCombustivel(request));
        }

        [HttpPostBeltaro("SelRegistroAcabamento")]
        public ActionResult<SelRegistro> SelRegistroAcabamento(SelRegistroEmpModel request)
        {
            // Acabamento comes from VeiAcabamentoModulo, created per call.
            return Ok(new VeiAcabamentoModulo().SelRegistroAcabamento(request));
        }

        [HttpPostBeltaro("SelRegistroTorre")]
        public ActionResult<SelRegistro> SelRegistroTorre(SelRegistroModeloModel request)
        {
            // Torre is fetched through VeiOpcionalModulo with a modelo-based request.
            return Ok(new VeiOpcionalModulo().SelRegistroTorre(request));
        }
        // CONSULTA DE INFORMAÇÕES DO VEÍCULO Fim

        // CONSULTA DE INFORMAÇÕES DO PERFIL INTERESSE Inicio

        [HttpPostBeltaro("SelRegistroDepartamento")]
        public ActionResult<SelRegistro> SelRegistroDepartamento(SelRegistroEmpRevModel request)
        {
            // Interest-profile lookups take a request model that carries both emp and rev values.
            return Ok(modulo.SelRegistroDepartamento(request));
        }

        [HttpPostBeltaro("SelRegistroCatInteresse")]
        public ActionResult<SelRegistro> SelRegistroCatInteresse(SelRegistroEmpRevModel request)
        {
            // Interest categories come from their own module, created per call.
            return Ok(new CacCategoriasInteresseModulo().SelRegistroCatInteresse(request));
        }

        [HttpPostBeltaro("SelRegistroPrazoIntCompra")]
        public ActionResult<SelRegistro> SelRegistroPrazoIntCompra(SelRegistroEmpRevModel request)
        {
            // Purchase-intention deadlines come from their own module, created per call.
            return Ok(new CacPrazoIntencaoCompraModulo().SelRegistroPrazoIntCompra(request));
        }

        [HttpPostBeltaro("SelRegistroFormaPagamento")]
        public ActionResult<SelRegistro> SelRegistroFormaPagamento(SelRegistroBaseModel request)
        {
            return Ok(modulo.SelRegistroFormaPagamento(request));
        }

        [HttpPostBeltaro("SelRegistroSeguimento")]
        public ActionResult<SelRegistro> SelRegistroSeguimento(SelRegistroBaseModel request)
        {
            return Ok(modulo.SelRegistroSeguimento(request));
        }

        [HttpPostBeltaro("SelRegistroSituacao")]
        public ActionResult<SelRegistro> SelRegistroSituacao(SelRegistroEmpModel request)
        {
            return Ok(modulo.SelRegistroSituacao(request));
        }
        // CONSULTA DE INFORMAÇÕES DO PERFIL INTERESSE Fim

        [HttpPostBeltaro("Utilizacao")]
        public ActionResult<Dictionary<string, string>> Utilizacao()
        {
            // Takes no input and returns the module's key/value dictionary as is.
            return Ok(modulo.Utilizacao());
        }

        [HttpPostBeltaro("PrincUsuario")]
        public ActionResult<Dictionary<string, string>> PrincUsuario()
        {
            // Parameterless like Utilizacao, returning a string dictionary from the module.
            return Ok(modulo.PrincUsuario());
        }

        [HttpPostBeltaro("InicializaFaa")]
        public ActionResult<InicializaFaaModel> InicializaFaa(InicializaFaaRequestModel request)
        {
            // Returns the initial data set the FAA screen receives for the given request.
            return Ok(modulo.InicializaFaa(request));
        }

        [HttpPostBeltaro("ListaOpcionais")]
        public ActionResult<List<ItemOpcionalModel>> ListaOpcionais(ListaOpcionalRequestModel request)
        {
            // Lists optional items for the vehicle described in the request.
            return Ok(modulo.ListaOpcionais(request));
        }

        [HttpPostBeltaro("VeiculosCliente")]
        public ActionResult<List<VeiculosClienteModel>> VeiculosCliente(int cliente)
        {
            // Being a simple type under ApiController, the client code is read from the query
            // string, not from the body.
            return Ok(modulo.VeiculosCliente(cliente));
        }

        [HttpPostBeltaro("ObterRegistroCacInteresse")]
        public ActionResult<CacInteresseFaaCliModel> ObterRegistroCacInteresse(CacInteresseFaaCliBaseModel identificadorRegistro)
        {
            // Passing a null transaction means the module is given no caller-owned transaction for
            // this read.
            return Ok(modulo.ObterRegistroCacInteresse(identificadorRegistro, (IDbTransaction)null));
        }

        [HttpPostBeltaro("CriaRegistroCacInteresse")]
        public ActionResult<CacInteresseFaaCliModel> CriaRegistroCacInteresse(CacInteresseFaaCliModel registro)
        {
            // The created record returned by the module is sent back to the caller, again with no
            // outer transaction.
            return Ok(modulo.CriaRegistroCacInteresse(registro, (IDbTransaction)null));
        }

        [HttpPostBeltaro("AlteraRegistroCacInteresse")]
        public ActionResult<string> AlteraRegistroCacInteresse(CacInteresseFaaCliEstruturaUpdateModel estruturaUpdate)
        {
            // The update structure goes to the module as one object, and the module's string
            // result is returned as the body.
            return Ok(modulo.AlteraRegistroCacInteresse(estruturaUpdate, (IDbTransaction)null));
        }

        [HttpPostBeltaro("ValidaSelecionar")]
        public void ValidaSelecionar(VeiculosClienteModel selecionado)
        {
            // Returns no body: completing normally yields an empty 200, so validation can only
            // report a problem by throwing.
            modulo.ValidaSelecionar(selecionado);
        }

        [HttpPostBeltaro("AtualizaBolsa")]
        public ActionResult<string> AtualizaBolsa(VeiBolsaVeiculoModel bolsa)
        {
            // The bolsa update runs without a caller transaction, and the module's string result
            // is returned with 200.
            return Ok(modulo.AtualizaBolsa(bolsa, (IDbTransaction)null));
        }
    }
}
