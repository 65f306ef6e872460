/*
 * Exposes HTTP endpoints under one route prefix for the vehicle attendance interest screen. They
 * cover tabs and required fields, combo lists, a contact's department, NovoUsado and traffic
 * fields, interest records, VeiBolsa vehicle records and their optionals, and a PDF report. Each
 * action binds its inputs and forwards them to a module object, either held in a field or created
 * inline, and keeps no state of its own between calls. Combo actions get a SelRegistro from a
 * static factory and call execute on it before returning it. Most other actions wrap the module
 * call in try/catch and turn any exception into a status code and body through ExceptionManager. A
 * few actions have no catch, and GetVeiculoDoClienteBolsa logs its request and answers every error
 * with 400.
 */
using MelveLin.CRM.Modulo;
using MelveLin.VeiculoCompartilhado.Model;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    /// <summary>
    /// Every action route below is appended to this prefix, so SelecionaSituacao is reached as GET
    /// Veiculos/Atendimento/AtendimentoVeiculos/Interesse/SelecionaSituacao/1. Because of
    /// [ApiController], complex parameters are bound from the request body and simple ones from the
    /// route or the query string. It also answers 400 automatically when binding leaves model
    /// errors, before the action runs.
    /// </summary>
    [Route("Veiculos/Atendimento/AtendimentoVeiculos/Interesse")]
    [ApiController]
    public class VeiAtendimentoInteresseController : Controller
    {
        /// <summary>
        /// The modules are plain field initializers, so each controller instance builds its own
        /// set. ASP.NET Core activates controllers per request by default, so this set is rebuilt
        /// for every request. Several actions ignore these fields and construct a module inline
        /// instead.
        /// </summary>
        VeiAtendimentoInteresseModulo ModuloInteresse = new VeiAtendimentoInteresseModulo();
        RelatorioVeiBolsaVeiculosModulo moduloRelatorio = new RelatorioVeiBolsaVeiculosModulo();
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        VeiFamiliaModulo veiFamiliaModulo = new VeiFamiliaModulo();
        VeiOpcionalModeloModulo veiOpcionalModeloModulo = new VeiOpcionalModeloModulo();
        VeiBolsaVeiculoModulo veiBolsaVeiculoModulo = new VeiBolsaVeiculoModulo();
        VeiBolsaOpcionalModulo veiBolsaOpcionalModulo = new VeiBolsaOpcionalModulo();
        CacContatoModulo moduloContato = new CacContatoModulo();
        /// <summary>
        /// This is a second GerRevendaModulo alongside gerRevendaModulo. ObterMarca uses this field
        /// and SelecionarRevendaOrigem uses the other, so a change to one field affects only its
        /// own action.
        /// </summary>
        GerRevendaModulo moduloRevenda = new GerRevendaModulo();
        GerUsuarioModulo moduloUsuario = new GerUsuarioModulo();
        /// <summary>
        /// Only the GET overload of SelRegistroOrigemTrafego reads this field. The POST overload
        /// goes through the static factory instead.
        /// </summary>
        private readonly CacOrigemTrafegoModulo moduloTrafego = new CacOrigemTrafegoModulo();
        /// <summary>
        /// Constructed with a null argument. Only SelecionaSituacao reads this field.
        /// </summary>
        VeiSituacaoModulo veiSituacaoModulo = new VeiSituacaoModulo(null);

        /// <summary>
        /// Metódo retorna valores para tela de abas de veículos atendimento
        /// </summary>
        [HttpGet]
        [Route("RetornaAbasECamposObrigatorios/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(RetornoAbasInteresse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RetornoAbasInteresse> RetornaAbasInteresse(int empresa, int revenda, int usuario)
        {
            // The catch here is repeated in almost every action below.
            // ExceptionManager.RetornaMensagemDeErro turns the exception into a result whose
            // StatusCode may be null. GetValueOrDefault(500) replaces a missing code with 500, and
            // the result's Value becomes the response body. A result carrying 412 produces a 412
            // response, and one carrying no code produces 500.
            try
            {
                // The three route segments pass through unchanged. GET
                // .../RetornaAbasECamposObrigatorios/1/10/7 calls RetornaAbasInteresse(1, 10, 7)
                // and wraps its result in a 200.
                return Ok(moduloUsuario.RetornaAbasInteresse(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [Route("SelecionaFormaContato")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroFormaContato(VeiAtendiSelRegistroInteresseModulo formaContato)
        {
            // The complex parameter is bound from the body. The static factory only returns the
            // SelRegistro, and execute is invoked on it here, in that order, before the object is
            // serialized as the response. There is no try/catch, so a failure in either call is
            // not converted through ExceptionManager and leaves the action as an unhandled
            // exception.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroFormaContato(formaContato);
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [Route("SelecionaOrigemTrafego")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroOrigemTrafego(VeiAtendiSelRegistroInteresseModulo origemTrafego)
        {
            // This shares its name with the GET action below but has a different route and a
            // body-bound model, so the two never collide. It uses the same factory-then-execute
            // sequence as the other combos.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroOrigemTrafego(origemTrafego);
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Faz a busca da combo SelRegistroOrigemTrafego para popular os combos da aba Atendimento e na aba fatura de entrada do orçamento
        /// </summary>
        [HttpGet]
        [Route("SelRegistroOrigemTrafego/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(int empresa, int revenda, int usuario)
        {
            try
            {
                // SelRegistro converts implicitly to ActionResult<SelRegistro>, so returning it
                // directly gives a 200 with the object as body, just as Ok would. Unlike the POST
                // overload, no execute call is made here; the module's object is returned as it
                // comes.
                return moduloTrafego.SelRegistroOrigemTrafego(empresa, revenda, usuario);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [Route("SelecionaVeiculoMarca")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroVeiculoMarca(VeiAtendiSelRegistroInteresseModulo veiculoMarca)
        {
            // Same factory-then-execute sequence as the other combo actions, again without error
            // mapping.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoMarca(veiculoMarca);
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [Route("SelecionaVeiculoFamilia/{marca}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroVeiculoFamilia(VeiAtendiSelRegistroInteresseModulo veiculoFamilia, string marca = "")
        {
            // marca comes from the route segment and is handed to the factory together with the
            // body model. The resulting SelRegistro is executed before it is returned.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoFamilia(veiculoFamilia, marca);
            registro.execute();

            return registro;
        }

        [MelveLin.Utils.MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost]
        [Route("SelecionaVeiculoModelo/{marca}/{familia}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroVeiculoModelo(VeiAtendiSelRegistroInteresseModulo veiculoModelo, string marca = "", int familia = 0)
        {
            // marca and familia both come from route segments. For example,
            // .../SelecionaVeiculoModelo/X/12 passes marca "X" and familia 12. A familia segment
            // that is not an integer fails binding, which leads to the automatic 400.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoModelo(veiculoModelo, marca, familia);
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Metodo retorna o departamento padrão do interesse do contato
        /// </summary>
        [HttpGet]
        [Route("RetornaDepartamentoDefault/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(int), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<int> GetDepartamentoInteresse(int empresa, int revenda, long contato)
        {
            try
            {
                // contato is bound as long here, so values beyond the int range are accepted.
                // ObterInteresseFaaContato binds the segment of the same name as int instead. The
                // department value returned by the module is sent as a 200.
                var retorno = ModuloInteresse.GetDepartamentoInteresse(empresa, revenda, contato);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [MelveLin.Utils.MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [Route("SelecionaDepartamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroDepartamento(VeiAtendiSelRegistroInteresseModulo departamento)
        {
            // Body-bound model, factory, then execute, with no catch, the same as the other combo
            // actions.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroDepartamento(departamento);
            registro.execute();

            return registro;
        }


        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [Route("SelecionaVeiculoDoClienteModelo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroVeiculoDoClienteModelo(VeiAtendiSelRegistroInteresseModulo veicCliente)
        {
            // Same body-bound factory-then-execute pattern. The customer vehicle combos for model,
            // color and fuel differ only in which factory method they call.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoDoClienteModelo(veicCliente);
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [Route("SelecionaVeiculoDoClienteCor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroVeiculoDoClienteCor(VeiAtendiSelRegistroInteresseModulo veicClienteCor)
        {
            // The color combo follows the same sequence, and any exception is left unmapped.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoDoClienteCor(veicClienteCor);
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Metodo retorna os dados para exibição no comboBox da tela de consulta de veículo
        /// </summary>
        [HttpPost]
        [Route("SelecionaVeiculoDoClienteCombustivel")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroVeiculoDoClienteCombustivel(VeiAtendiSelRegistroInteresseModulo veicClienteCombustivel)
        {
            // The fuel combo follows the same sequence, and any exception is left unmapped.
            SelRegistro registro = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoDoClienteCombustivel(veicClienteCombustivel);
            registro.execute();

            return registro;
        }

        [HttpPost]
        [Route("ObterMarca")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(string), 412)]
        public ActionResult<string> ObterMarca(int empresa, int revenda)
        {
            try
            {
                // There is no route template with parameters, so [ApiController] binds empresa and
                // revenda from the query string, as in POST .../ObterMarca?empresa=1&revenda=10. A
                // value left out of the query stays at the int default of 0 and is passed on as
                // such. Uses the moduloRevenda field.
                var retorno = moduloRevenda.ObterMarca(empresa, revenda);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterNovoUsadoContato/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(string), 412)]
        public ActionResult<string> RetornaNovoUsadoContato(int empresa, int revenda, long contato)
        {
            try
            {
                // contato is a long from the route. The string from the contact module is returned
                // as the 200 body.
                var retorno = moduloContato.RetornaNovoUsadoContato(empresa, revenda, contato);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("AtualizaNovoUsadoContato")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(string), 412)]
        public ActionResult<string> AtualizaNovoUsadoContato(UpdateNovoUsadoModel model)
        {
            try
            {
                // The body model is unpacked into four separate arguments. The module call returns
                // nothing to the controller, so on success the response is always the fixed text
                // "Interesse do Contato alterado com sucesso!".
                moduloContato.AtualizaNovoUsadoContato(model.Empresa, model.Revenda, model.Contato, model.NovoUsado);
                return Ok($"{"Interesse do Contato"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [MelveLin.Utils.MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost]
        [Route("InsertRegistroInteresse")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(string), 412)]
        public ActionResult<string> InsertRegistroInteresse(VeiAtendimentoInteresseModel model)
        {
            try
            {
                // The insert returns nothing to the controller, so a fixed confirmation text is
                // the only success output. The response carries no data from the inserted record.
                ModuloInteresse.InsertRegistroInteresse(model);
                return Ok($"{"Registro de interesse"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [MelveLin.Utils.MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPut]
        [Route("UpdateRegistroInteresse/{interesse}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> UpdateRegistroInteresse(VeiAtendimentoInteresseModel model, int interesse)
        {
            try
            {
                // interesse from the route and the body model travel to the module as separate
                // arguments. Success again yields only a fixed confirmation text.
                ModuloInteresse.UpdateRegistroInteresse(model, interesse);
                return Ok($"{"Registro de interesse"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("GetVeiculosDoCliente/{cliente}")]
        [ProducesResponseType(typeof(List<VeiAtendiRegIntVeiculosModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<VeiAtendiRegIntVeiculosModel>> GetVeiculoDoClienteBolsa(int cliente)
        {
            try
            {
                // Before returning 200, this action logs the request's full display URL, the
                // client id as text and the JSON-serialized result through
                // CNPUtils.GravaLogRequest. The result is serialized for the log here, and
                // serialized again when it is written to the response.
                var retorno = ModuloInteresse.GetVeiculoDoClienteBolsa(cliente);
                CNPUtils.GravaLogRequest(Microsoft.AspNetCore.Http.Extensions.UriHelper.GetDisplayUrl(Request), cliente.ToString() ?? "", JsonConvert.SerializeObject(retorno), "", "log");
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // Errors here bypass ExceptionManager.
                // Conexao.GetInstance().RetornaMensagemUsuario builds the error value, which is
                // logged with a null second argument and then returned through BadRequest. Every
                // exception in this action therefore ends as a 400.
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(Microsoft.AspNetCore.Http.Extensions.UriHelper.GetDisplayUrl(Request), null, JsonConvert.SerializeObject(erros), "", "log");
                return BadRequest(erros);
            }
        }

        [HttpPost]
        [Route("InsertVeiculoDoClienteBolsa")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> InsertVeiculoDoClienteBolsa(BolsaVeiculoBaseModel model)
        {
            try
            {
                // The module's return value is sent directly as the 200 body, not as a fixed
                // confirmation text.
                return Ok(veiBolsaVeiculoModulo.InsertVeiculoDoClienteBolsa(model));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpDelete]
        [Route("DeleteRegistroInteresse/{interesse}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public IActionResult DeleteRegistroInteresse(int interesse)
        {
            try
            {
                // Deletes by the id taken from the route. Success gives a fixed message, and
                // failure goes through the ExceptionManager mapping.
                ModuloInteresse.DeleteRegistroInteresse(interesse);
                return Ok($"{"Registro de Interesse"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterInteresseFaa/{cliente}")]
        [ProducesResponseType(typeof(List<CacInteresseFaaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<CacInteresseFaaModel>> ObterInteresseFaa(int cliente)
        {
            try
            {
                // cliente comes from the route as int. The list from ObterDadosInteresseFaa is
                // returned as it comes.
                var resultado = ModuloInteresse.ObterDadosInteresseFaa(cliente);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


        [HttpGet("ObterInteresseFaaContato/{empresa}/{revenda}/{contato}")]
        public ActionResult<RespostaVerificaInteresseContato> ObterInteresseFaaContato(int empresa, int revenda, int contato)
        {
            // This action has no try/catch, so an exception from VerificaInteresseContato is not
            // mapped to a status code. A new CacInteresseModulo is created on each call instead of
            // using a field. The route is declared on the HttpGet attribute itself, and no
            // response types are listed.
            var resultado = new CacInteresseModulo().VerificaInteresseContato(empresa, revenda, contato);
            return Ok(resultado);
        }

        [HttpPost]
        [Route("ConsultaBolsaVeiculos")]
        [ProducesResponseType(typeof(List<ConsultaBolsaVeiculosResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaBolsaVeiculosResponse>> ConsultaListaBolsaVeiculos(ConsultaVeiBolsaVeiculoModel model)
        {
            try
            {
                // The filter model comes from the body and the module's list is returned unchanged
                // as 200.
                var retorno = veiBolsaVeiculoModulo.ConsultaListaBolsaVeiculos(model);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("ConsultaVeiculoOpcionais/{Empresa}/{Placa}/{Modelo}")]
        [ProducesResponseType(typeof(List<ConsultaVeiculoOpcionaisResponseFinal>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaVeiculoOpcionaisResponseFinal>> ConsultaVeiculoOpcionais(int Empresa, string Placa, string Modelo)
        {
            try
            {
                // Although the verb is POST, Empresa, Placa and Modelo all come from route
                // segments and no body is read.
                var retorno = veiBolsaOpcionalModulo.ConsultaVeiculoOpcionais(Empresa, Placa, Modelo);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("ConsultaVeiculoOpcionaisDisponiveis/{Empresa}/{Modelo}")]
        [ProducesResponseType(typeof(List<ConsultaVeiculoOpcionaisResponseFinal>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaVeiculoOpcionaisResponseFinal>> ConsultaVeiculoOpcionaisDisponiveis(int Empresa, string Modelo)
        {
            try
            {
                // Empresa and Modelo from the route go to veiOpcionalModeloModulo, and its list is
                // returned as 200.
                var retorno = veiOpcionalModeloModulo.ConsultaVeiculoOpcionaisDisponiveis(Empresa, Modelo);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("SelecionaSituacao/{Empresa}")]
        [ProducesResponseType(typeof(List<ComboVeiSituacao>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboVeiSituacao>> SelecionaSituacao(int Empresa)
        {
            try
            {
                // Reads the veiSituacaoModulo field, which was constructed with a null argument,
                // and returns its combo list.
                var retorno = veiSituacaoModulo.ComboVeiSituacao(Empresa);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("SelecionarFamilia/{Empresa}")]
        [ProducesResponseType(typeof(List<VeiFamiliaComboModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiFamiliaComboModel>> SelecionarFamilia(int Empresa)
        {
            try
            {
                // The family combo list for the company in the route is returned as it comes.
                var retorno = veiFamiliaModulo.ObterFamiliaCombo(Empresa);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("SelecionarRevendaOrigem/{Empresa}")]
        [ProducesResponseType(typeof(List<ObterRevendaOrigemRS>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ObterRevendaOrigemRS>> SelecionarRevendaOrigem(int Empresa)
        {
            try
            {
                // Uses the gerRevendaModulo field, not moduloRevenda, which ObterMarca uses.
                var retorno = gerRevendaModulo.ObterListaRevendasOrigem(Empresa);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("BuscarCliente")]
        [ProducesResponseType(typeof(int), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<int> BuscarCliente(DadosClienteCampanhaModel Filtros)
        {
            try
            {
                // A new ToyCampanhaClienteModulo is built per call. The body-bound Filtros object
                // is its only input, and the int it returns is sent as 200.
                var retorno = new ToyCampanhaClienteModulo().BuscarCliente(Filtros);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistroVeiBolsaVeiculos")]
        [ProducesResponseType(typeof(BolsaVeiculoBaseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BolsaVeiculoBaseModel> ObtemRegistroVeiBolsaVeiculo(int Empresa, string Placa)
        {
            try
            {
                // A POST with no route parameters, so Empresa and Placa are bound from the query
                // string. The record found by the module is returned directly.
                return Ok(veiBolsaVeiculoModulo.ObterRegistroVeiBolsaVeiculo(Empresa, Placa));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistroBolsaVeiculos/{EmpresaOriginal}/{PlacaOriginal}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroVeiBolsaVeiculo(BolsaVeiculoBaseModel Registro, int EmpresaOriginal, string PlacaOriginal)
        {
            try
            {
                // Registro comes from the body, while EmpresaOriginal and PlacaOriginal come from
                // the route and are passed to the module beside it. They are kept apart from
                // whatever company and plate values Registro itself holds.
                return Ok(veiBolsaVeiculoModulo.AlteraRegistroVeiBolsaVeiculo(Registro, EmpresaOriginal, PlacaOriginal));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistroBolsaVeiculos/{Empresa}/{Placa}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroVeiBolsaVeiculo(int Empresa, string Placa)
        {
            try
            {
                // Empresa and Placa from the route select the record, and the module's return
                // value becomes the 200 body.
                return Ok(veiBolsaVeiculoModulo.ExcluiRegistroVeiBolsaVeiculo(Empresa, Placa));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("GeraRelatorioBolsaVeiculos/{Revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult GeraRelatorioBolsaVeiculos(int Revenda, ConsultaVeiBolsaVeiculoModel model)
        {
            try
            {
                // Revenda comes from the route and the filter model from the body. The report is
                // produced first, so a failure while generating it reaches the catch before any
                // header has been added.
                var relatorio = moduloRelatorio.GeraRelatorio(Revenda, model);

                // With Inline set to true, ContentDisposition renders as an inline disposition
                // that carries the file name BolsaVeiculo.pdf. A browser can therefore display the
                // PDF in place and still offer that name when saving.
                var cd = new ContentDisposition
                {
                    FileName = "BolsaVeiculo.pdf",
                    Inline = true
                };
                // Both headers are added to Response before File is returned. File then sets the
                // application/pdf content type, and nosniff tells browsers to keep that type
                // rather than infer one.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(relatorio, "application/pdf");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelBuscaOpcionaisDisponiveis")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelBuscaOpcionaisDisponiveis(SelRegistroVeiOpcionaisDisponiveis model)
        {
            try
            {
                // The body model is passed together with the constant true as a second argument.
                // The returned SelRegistro is sent as it is, with no execute call in this action.
                var registro = veiOpcionalModeloModulo.SelTipoOpcionaisDisponiveis(model, true);
                return Ok(registro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("AlterarOpcionais")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarOpcionais(SelRegistroVeiOpcionaisDisponiveis model)
        {
            try
            {
                // Takes the same model type as SelBuscaOpcionaisDisponiveis and returns the
                // module's string result as the 200 body.
                var retorno = veiOpcionalModeloModulo.AlterarOpcionais(model);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


        [HttpGet]
        [Route("SelRegistroSubTipoTrafego/{empresa}/{origemTrafego}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroSubTipoTrafego(int empresa, int origemTrafego)
        {
            try
            {
                // A new CacSubtipoTrafegoModulo is built per call. Its SelRegistro is returned
                // directly through the implicit ActionResult conversion, which yields a 200.
                var retorno = new CacSubtipoTrafegoModulo().SelRegistroSubTipoTrafego(empresa, origemTrafego);
                return retorno;
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("AlterarOrigemTrafego")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarOrigemTragefo(UpdateTrafegoModel dados)
        {
            try
            {
                // Builds its own CacContatoModulo instead of using moduloContato. Only Empresa,
                // Revenda, Contato and OrigemTrafego are read from the body model.
                var retorno = new CacContatoModulo().AlterarOrigemTragefo(dados.Empresa, dados.Revenda, dados.Contato, dados.OrigemTrafego);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("AlterarSubTipoTrafego")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarSubTipoTrafego(UpdateTrafegoModel dados)
        {
            try
            {
                // Uses the same UpdateTrafegoModel as AlterarOrigemTragefo but sends
                // SubTipoTrafego as the changed value, again through a freshly built
                // CacContatoModulo.
                var retorno = new CacContatoModulo().AlterarSubTipoTrafego(dados.Empresa, dados.Revenda, dados.Contato, dados.SubTipoTrafego);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterTrafegoContato/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(ResultadoConsultaTrafegoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(string), 412)]
        public ActionResult<ResultadoConsultaTrafegoModel> ObterTrafegoContato(int empresa, int revenda, long contato)
        {
            try
            {
                // Uses the moduloContato field. contato is bound as long, and the traffic data is
                // returned directly as the 200 body.
                return Ok(moduloContato.RetornaTrafegoContato(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
