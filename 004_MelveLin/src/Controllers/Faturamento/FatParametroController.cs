/*
 * Exposes HTTP endpoints under Faturamento/Parametros that read and save the FatParametro settings
 * and the required-field lists, each delegating to a module object held in a field. Most actions
 * take Empresa and Revenda as route segments and forward them unchanged to one module call.
 * ObterInputVisiveis is the exception: it combines results from three modules and the revenda's
 * Marca into a set of flags. Every action wraps its work in the same try/catch, so an exception
 * from a module becomes a status code and body built by ExceptionManager instead of escaping.
 * Beyond these module fields, no state is shared between actions.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace MelveLin.Controllers.Faturamento
{
    [Route("Faturamento/Parametros")]
    [ApiController]
    public class FatParametroController : ControllerBase
    {
        /// <summary>
        /// Field initializers run each time the controller is constructed, and ASP.NET Core
        /// activates controllers per request by default, so these modules are not shared across
        /// requests.
        /// </summary>
        private FatParametroModulo modulo = new FatParametroModulo();
        /// <summary>
        /// Serves all six required-field endpoints; the string key passed to it selects which set
        /// of fields is read or written.
        /// </summary>
        private FatCamposObrigatoriosModulo moduloCamposObrigatorios = new FatCamposObrigatoriosModulo();
        /// <summary>
        /// Used only by ObterInputVisiveis, to read the special-customer classification value.
        /// </summary>
        private CacParametroModulo moduloCacParametro = new CacParametroModulo();
        /// <summary>
        /// Used only by ObterInputVisiveis, to learn whether WCD is in use for the Empresa/Revenda
        /// pair.
        /// </summary>
        private LanreriaParametroModulo moduloLanreriaParametro = new LanreriaParametroModulo();

        /// <summary>
        /// Returns an anonymous object of seven booleans that the client reads by property name, so
        /// renaming a property below changes the JSON contract. With [ApiController], a non-integer
        /// Empresa or Revenda fails binding and gets a 400 before this method runs.
        /// </summary>
        [HttpGet, Route("ObterInputVisiveis/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(object), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<object> ObterInputVisiveis(int Empresa, int Revenda)
        {
            // All three lookups and the revenda construction sit inside the try, so a failure in
            // any of them yields the mapped error response and no partial set of flags.
            try
            {
                // Built per call from Empresa and Revenda; only its Marca is read here.
                MelveLin.Geral.Modulos.GerRevendaModulo GerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo(Empresa, Revenda);
                bool utilizaWcd = moduloLanreriaParametro.UtilizaWCD(Empresa, Revenda);
                string classificClienteEspecial = moduloCacParametro.ClassificaClienteEspecial(Empresa, Revenda);

                // The conditional operator binds looser than ||, so the whole OR chain is the
                // condition. The brand comparison is exact and case-sensitive: with utilizaWcd
                // false, Marca "NISS" gives true and "Niss" gives false; with utilizaWcd true the
                // brand is never consulted.
                bool codigoAlternativo = utilizaWcd || GerRevendaModulo.Marca == "RENA" || GerRevendaModulo.Marca == "NISS" ? true : false;
                // Read independently of WCD and the classification; the module's answer passes
                // through unchanged.
                bool aprovaDespesas = this.modulo.VerificaCheckBoxAprovaDespesas(Empresa, Revenda);
                // SemDesconto and RestricaoDescontoPecas are both the negation of utilizaWcd: when
                // WCD is in use both are false, otherwise both are true.
                bool semDesconto = utilizaWcd ? false : true;
                bool RestricaoDescontoPecas = utilizaWcd ? false : true;
                // These three start false and are switched on together by the classification check
                // below; they never depend on WCD or the brand.
                bool RestricaoDescontoServicos = false;
                bool checkVendaPartLotes = false;
                bool desabilitaBuscaDescontoCom = false;

                // Only the exact value "S" enables the three flags; null, empty, "s" or "N" leave
                // them false. For example, a return of "S" makes RestricaoDescontoServicos,
                // CheckVendaPartLotes and DesabilitaBuscaDescontoCom all true.
                if (!string.IsNullOrEmpty(classificClienteEspecial) && classificClienteEspecial == "S")
                {
                    RestricaoDescontoServicos = true;
                    checkVendaPartLotes = true;
                    desabilitaBuscaDescontoCom = true;
                }

                // Example: WCD in use and classification "S" give CodigoAlternativo true,
                // SemDesconto and RestricaoDescontoPecas false, the last three true, and
                // AprovaDespesas as the module returned it.
                return Ok(new
                {
                    CodigoAlternativo = codigoAlternativo,
                    AprovaDespesas = aprovaDespesas,
                    SemDesconto = semDesconto,
                    RestricaoDescontoPecas = RestricaoDescontoPecas,
                    RestricaoDescontoServicos = RestricaoDescontoServicos,
                    CheckVendaPartLotes = checkVendaPartLotes,
                    DesabilitaBuscaDescontoCom = desabilitaBuscaDescontoCom
                });
            }
            catch (Exception e)
            {
                // The mapped result carries a nullable StatusCode; when it is null the response
                // falls back to 500, with the mapped Value as body. The same two lines close every
                // action in this controller.
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// The attributes list a ValidarComUsuario confirmation model as a possible response, but
        /// that can only reach the client through the catch path, because the success path returns
        /// an empty 200.
        /// </summary>
        [HttpGet, Route("GetInformacao/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(void), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ValidarComUsuario)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult GetInformacao(int Empresa, int Revenda)
        {
            try
            {
                // Nothing the call produces is sent back; the client learns only that no exception
                // was thrown.
                this.modulo.GetInformacao(Empresa, Revenda);
                return Ok();
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// Unlike the other reads, this takes no Empresa or Revenda and calls the module with no
        /// arguments.
        /// </summary>
        [HttpGet, Route("ListaSelecaoCredito")]
        [ProducesResponseType(typeof(List<SituacaoBloqueioCredito>), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<List<SituacaoBloqueioCredito>> ListaSelecaoCredito()
        {
            try
            {
                return Ok(this.modulo.ListaSelecaoCredito());
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// Passes the pair straight through; any check of Empresa and Revenda is left to the
        /// module, and its exceptions are mapped by the catch.
        /// </summary>
        [HttpGet, Route("GetFatParametro/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(FatParametroModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<FatParametroModel> GetFatParametro(int Empresa, int Revenda)
        {
            try
            {
                return Ok(this.modulo.GetFatParametro(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// [ApiController] binds the complex model parameter from the request body, so the whole
        /// FatParametroModel is posted as JSON, and an invalid body gets a 400 before this method
        /// runs.
        /// </summary>
        [HttpPost, Route("SalvaFatParametro")]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<string> SalvaFatParametro(FatParametroModel model)
        {
            try
            {
                this.modulo.SalvaFatParametro(model);
                // Formats to the fixed text "Parâmetros alterado com sucesso!", which is returned
                // whenever the save completes.
                return Ok(string.Format("{0} alterado com sucesso!", "Parâmetros"));
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// The three GET actions call the same module method and differ only in the key:
        /// FAT_CLIENTE here, then FAT_PESSOA_FISICA and FAT_PESSOA_JURIDICA. Each key must match
        /// the one its PUT counterpart writes, or the client would read a different set from the
        /// one it saved.
        /// </summary>
        [HttpGet, Route("GetListaCamposObrigatoriosClientes/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<FatCamposObrigatoriosModel>), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<List<FatCamposObrigatoriosModel>> GetListaCamposObrigatoriosClientes(int Empresa, int Revenda)
        {
            try
            {
                return Ok(this.moduloCamposObrigatorios.GetListaCamposObrigatoriosFatParametro(Empresa, Revenda, "FAT_CLIENTE"));
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// Pairs with PutCamposObrigatoriosPessoaFisica through the shared FAT_PESSOA_FISICA key.
        /// </summary>
        [HttpGet, Route("GetListaCamposObrigatoriosPessoaFisica/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<FatCamposObrigatoriosModel>), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<List<FatCamposObrigatoriosModel>> GetListaCamposObrigatoriosPessoaFisica(int Empresa, int Revenda)
        {
            try
            {
                return Ok(this.moduloCamposObrigatorios.GetListaCamposObrigatoriosFatParametro(Empresa, Revenda, "FAT_PESSOA_FISICA"));
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// Pairs with PutCamposObrigatoriosPessoaJuridica through the shared FAT_PESSOA_JURIDICA
        /// key.
        /// </summary>
        [HttpGet, Route("GetListaCamposObrigatoriosPessoaJuridica/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<FatCamposObrigatoriosModel>), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<List<FatCamposObrigatoriosModel>> GetListaCamposObrigatoriosPessoaJuridica(int Empresa, int Revenda)
        {
            try
            {
                return Ok(this.moduloCamposObrigatorios.GetListaCamposObrigatoriosFatParametro(Empresa, Revenda, "FAT_PESSOA_JURIDICA"));
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// The route says PessoaClientes while the GET says Clientes, yet both use the FAT_CLIENTE
        /// key. The list comes from the JSON body and Empresa and Revenda from the route; how an
        /// empty list is stored is up to the module.
        /// </summary>
        [HttpPut, Route("PutCamposObrigatoriosPessoaClientes/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<string> PutCamposObrigatoriosPessoaClientes([FromBody]List<FatCamposObrigatoriosModel> lista, int Empresa, int Revenda)
        {
            try
            {
                // The module takes Empresa, Revenda, list and key in that order, which differs
                // from this action's own parameter order.
                this.moduloCamposObrigatorios.PutCamposObrigatorios(Empresa, Revenda, lista, "FAT_CLIENTE");
                return Ok("Campos Obrigatórios do Cadastro de Clientes alterados com sucesso!");
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// Same flow as the clients PUT, using the FAT_PESSOA_FISICA key; only the success message
        /// differs.
        /// </summary>
        [HttpPut, Route("PutCamposObrigatoriosPessoaFisica/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<string> PutCamposObrigatoriosPessoaFisica([FromBody]List<FatCamposObrigatoriosModel> lista, int Empresa, int Revenda)
        {
            try
            {
                this.moduloCamposObrigatorios.PutCamposObrigatorios(Empresa, Revenda, lista, "FAT_PESSOA_FISICA");
                return Ok("Campos Obrigatórios da Pessoa Física alterados com sucesso!");
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// Same flow again, using the FAT_PESSOA_JURIDICA key.
        /// </summary>
        [HttpPut, Route("PutCamposObrigatoriosPessoaJuridica/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(string), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<string> PutCamposObrigatoriosPessoaJuridica([FromBody]List<FatCamposObrigatoriosModel> lista, int Empresa, int Revenda)
        {
            try
            {
                this.moduloCamposObrigatorios.PutCamposObrigatorios(Empresa, Revenda, lista, "FAT_PESSOA_JURIDICA");
                return Ok("Campos Obrigatórios da Pessoa Jurídica alterados com sucesso!");
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }

        /// <summary>
        /// Takes no Empresa or Revenda: it asks the module whether the SEXO field is required under
        /// the FAT_PESSOA_FISICA key and returns that boolean as the body.
        /// </summary>
        [HttpGet, Route("VerificaParametroObrigatorioSexo")]
        [ProducesResponseType(typeof(bool), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.OK)]
        [ProducesResponseType(typeof(bool), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroGenerico)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.ErroDeParametrizacao)]
        public ActionResult<bool> VerificaParametroObrigatorioSexo()
        {
            try
            {
                return Ok(this.moduloCamposObrigatorios.VerificaParametroObrigatorioSexo("FAT_PESSOA_FISICA", "SEXO"));
            }
            catch (Exception e)
            {
                var returnError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnError.StatusCode ?? 500, returnError.Value);
            }
        }
    }
}
