/*
 * ASP.NET Core API controller that serves the contact-registration step of the attendance flow
 * under the "FluxoAtendimento/Qualificacao" prefix. GET actions return lookup data (reasons, users
 * to forward to, competitor brands, opportunity statuses, flags and dates), and POST actions
 * record a contact, a rescue or a no-contact entry. Each action builds a fresh module object per
 * request and returns its result through Ok, so the controller holds no state between calls other
 * than the injected context. Most actions catch every exception and turn it into a status code
 * through ExceptionManager. BuscaDataProximoContatoRENNOTIA, SelRegistroClienteContato,
 * ListaStatusOportunidade and ObtemIdLeadRENNOTIA have no catch, so their exceptions reach the
 * framework pipeline instead.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Request;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;

using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/Qualificacao")]
    [ApiController]
    public partial class RegistrarContatoFAAController : MelveLinControllerBase<RegistrarContatoFAAController>
    {
        /// <summary>
        /// Holds the same text as the class-level Route attribute.
        /// </summary>
        private const string rota = "FluxoAtendimento/Qualificacao";
        /// <summary>
        /// Supplied by dependency injection. Of the modules built here, only
        /// RennotiaMotVendaPerdidaModulo receives it; the others are constructed without arguments.
        /// </summary>
        private readonly IMelveLinDbContext dbContext;
        public RegistrarContatoFAAController(IMelveLinDbContext dbContext)
        {
            this.dbContext = dbContext;
        }

        /// <summary>
        /// TipoMotivo binds from a route segment to a char, so the segment must be one character.
        /// If the conversion fails, model binding reports an error, and [ApiController] answers
        /// with 400 before the action body runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetMotivoNaoVenda/{Empresa}/{Revenda}/{TipoMotivo}")]
        [ProducesResponseType(200, Type = typeof(List<GerMotivoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMotivoModel>> GetMotivoNaoVenda(int Empresa, int Revenda, char TipoMotivo)
        {
            try
            {
                GerMotivoModulo modulo = new GerMotivoModulo();
                return Ok(modulo.BuscaMotivosContatoFAA(Empresa, Revenda, TipoMotivo));
            }
            catch (Exception ex)
            {
                // ExceptionManager maps the exception to a status code and a body. When it gives
                // no code, 500 is used, which matches the documented BeltaroExceptionModel
                // response.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// The only action that passes the injected dbContext into its module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetMotivoVendaPerdidaRennotia/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> GetMotivoVendaPerdidaRennotia(int Empresa, int Revenda)
        {
            try
            {
                RennotiaMotVendaPerdidaModulo modulo = new RennotiaMotVendaPerdidaModulo(this.dbContext);
                return Ok(modulo.GetMotivoVendaPerdidaRennotia(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// ApenasVendedores binds from the route and must convert to bool, for example "true" or
        /// "false". Other text fails binding and gets a 400 response.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetUsuarioEncaminhar/{Empresa}/{Revenda}/{Usuario}/{ApenasVendedores}")]
        [ProducesResponseType(200, Type = typeof(List<UsuarioInfoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<UsuarioInfoModel>> GetUsuarioEncaminhar(int Empresa, int Revenda, int Usuario, bool ApenasVendedores)
        {
            try
            {
                GerUsuario modulo = new GerUsuario();
                return Ok(modulo.ObterUsuariosEncaminhar(Empresa, Revenda, Usuario, ApenasVendedores));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// The route segment is lower-case "usuario" and the route name differs from the method
        /// name. Clients must call GetUsuarioEncaminhadoUnico, not ObtemUsuarioEncaminhadoUnico.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetUsuarioEncaminhadoUnico/{usuario}")]
        [ProducesResponseType(200, Type = typeof(UsuarioInfoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<UsuarioInfoModel> ObtemUsuarioEncaminhadoUnico(int usuario)
        {
            try
            {
                GerUsuario modulo = new GerUsuario();
                return Ok(modulo.ObtemUsuarioEncaminhadoUnico(usuario));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// [ApiController] binds GravarContatoRequest from the request body, and an invalid model
        /// gets a 400 response before this method runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RegistrarContato")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistrarContato(GravarContatoRequest pFiltro)
        {
            try
            {
                // The integration object is created before the contact is saved, but it is used
                // only after RegistrarContato returns.
                var integracaoCRM = new MelveLin.Application.IntegracaoCrmGM();
                new MelveLin.CRM.Modulo.CacContatoFAAModulo().RegistrarContato(pFiltro);
                // This call runs only after the registration succeeds, so a failed registration
                // never reaches the CRM integration. If this call throws, the client gets an error
                // response even though RegistrarContato has already completed for the same
                // pFiltro.
                integracaoCRM.RealizaIntegracaoCrmGm(pFiltro, 4);

                // The Format call yields "O contato agendado foi inserido(a) com sucesso!".
                // RegistraSemContato returns the same text.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "O contato agendado foi"));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ExecutaResgate")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExecutaResgate(GravarContatoRequest pFiltro)
        {
            try
            {
                // Unlike RegistrarContato, no CRM integration call follows here. Only the module's
                // ExecutaResgate runs on the request.
                new MelveLin.CRM.Modulo.CacContatoFAAModulo().ExecutaResgate(pFiltro);
                return Ok("Contato enviado com sucesso!");
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ExibirAbaDescarte/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ExibirAbaDescarte(int Usuario)
        {
            try
            {
                // The module's boolean is returned unchanged as the response body.
                bool exibe = new MelveLin.CRM.Modulo.CacContatoFAAModulo().ExibirAbaDescarte(Usuario);

                return Ok(exibe);
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("CarregarAbaRegistrarContato/{Empresa}/{Revenda}/{Usuario}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(AbaRegistrarContatoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AbaRegistrarContatoModel> CarregarAbaRegistrarContato(int Empresa, int Revenda, int Usuario, long Contato)
        {
            try
            {
                // Contato is a long here. BuscaDataProximoContatoRENNOTIA takes an int, so very large
                // contact ids only fit this route and ObtemIdLeadRENNOTIA.
                AbaRegistrarContatoModel model = new MelveLin.CRM.Modulo.CacContatoFAAModulo().CarregarAbaRegistrarContato(Empresa, Revenda, Usuario, Contato);

                return Ok(model);
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("HabilitarMarcaConcorrente/{Empresa}/{Revenda}/{Motivo}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> HabilitarMarcaConcorrente(int Empresa, int Revenda, int Motivo)
        {
            try
            {
                // Returns the module's yes/no answer for the given reason code (Motivo) unchanged.
                bool exibe = new MelveLin.CRM.Modulo.CacContatoFAAModulo().HabilitarMarcaConcorrente(Empresa, Revenda, Motivo);

                return Ok(exibe);
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// This action has no try/catch and declares no ProducesResponseType. An exception from the
        /// module therefore bypasses ExceptionManager and goes to the framework's handling. A
        /// contato segment that does not fit an int fails binding with 400.
        /// </summary>
        [HttpGet]
        [Route("BuscaDataProximoContatoRENNOTIA/{empresa}/{revenda}/{contato}")]
        public ActionResult<DateTime> BuscaDataProximoContatoRENNOTIA(int empresa, int revenda, int contato)
        {
            return Ok(new MelveLin.CRM.Modulo.CacContatoFAAModulo().BuscaDataProximoContatoRENNOTIA(empresa, revenda, contato));
        }

        [AcceptVerbs("GET")]
        [Route("GerMarcaConcorrente")]
        [ProducesResponseType(200, Type = typeof(List<GerMarcaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMarcaModel>> GetMarcaConcorrente()
        {
            try
            {
                // No request input is used. The module is always called with the same fixed
                // arguments, so every caller gets the same list.
                GerMarcaModulo modulo = new GerMarcaModulo();
                return Ok(modulo.SelecionarMarca("", false));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }

        }

        /// <summary>
        /// The request comes from the body, and the module result goes straight to Ok. With no
        /// try/catch, any exception propagates to the pipeline.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroClienteContato")]
        public ActionResult<SelRegistro> SelRegistroClienteContato(SelRegistroClienteContatoRequest request)
        {
            return Ok(new FatClienteContatoModulo().SelRegistroClienteContato(request));
        }

        [AcceptVerbs("POST")]
        [Route("RegistraSemContato")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistraSemContato(GravarSemContatoRequest pFiltro)
        {
            try
            {
                // Only the module call runs; no CRM integration is done for the no-contact case.
                new MelveLin.CRM.Modulo.CacContatoFAAModulo().RegistraSemContato(pFiltro);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "O contato agendado foi"));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// The custom HttpGetBeltaroAttribute carries the route template here instead of
        /// AcceptVerbs plus Route. The module's third argument is always passed as null.
        /// </summary>
        [HttpGetBeltaroAttribute("ListaStatusOportunidade/{empresa}/{revenda}")]
        public ActionResult<List<RennotiaStatusOportunidadeModel>> ListaStatusOportunidade(int empresa, int revenda)
        {
            return Ok(new RennotiaStatusOportunidadeModulo().ListaStatusOportunidade(empresa, revenda, null));
        }

        /// <summary>
        /// contato is a long, matching CarregarAbaRegistrarContato. Like the other actions without
        /// a catch, errors are left to the framework.
        /// </summary>
        [HttpGetBeltaroAttribute("ObtemIdLeadRENNOTIA/{empresa}/{revenda}/{contato}")]
        public ActionResult<string> ObtemIdLeadRENNOTIA(int empresa, int revenda, long contato)
        {
            return Ok(new MelveLin.CRM.Modulo.CacContatoFAAModulo().ObtemIdLeadRENNOTIA(empresa, revenda, contato));
        }
    }
}
