/*
 * Exposes HTTP endpoints under the CRM/CacParametro route that save CRM parameter settings and
 * supply record lists to selection components. Each action is a thin pass-through: it either
 * creates a new module object or calls a static module method, hands it the bound request
 * unchanged, and wraps the module's return value in a 200 OK. No state is shared between actions
 * and no call order is needed, because every request builds its own module instance. Several
 * actions reach the same module method with the same filter type and differ only in the fixed
 * extra argument they pass.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Requests.Geral;

namespace MelveLin.Controllers.CRM
{
    [Route("CRM/CacParametro")]
    [ApiController]
    public partial class CacParametroController : MelveLinControllerBase<CacParametroController>
    {
        /// <summary>
        /// Saves the general CRM settings from the full parameter model. Whatever string the module
        /// returns is sent back with status 200, and exceptions thrown by the module are not caught
        /// here.
        /// </summary>
        [HttpPutBeltaro("AtualizaParametrosCrmModulo")]
        public ActionResult<string> AtualizaParametrosCrmModulo(CacParametroCompletoModel request)
        {
            return Ok(new MelveLin.CRM.Modulo.CacParametroModulo().AtualizaParametrosCrmModulo(request));
        }

        /// <summary>
        /// This saves only the carmaker's integration settings, through the Selrozo module,
        /// separately from the general CRM settings.
        /// </summary>
        [HttpPutBeltaro("AtualizaParametrosSelrozoAps")]
        public ActionResult<string> AtualizaParametrosSelrozoAps(AlteraRegistrosApsToyParametroRequest request)
        {
            // A new module object is created for each call, and the request is passed through
            // untouched, so any checks on it happen inside ToyParametroModulo.
            return Ok(new MelveLin.Fabrica.Selrozo.Modulos.ToyParametroModulo().AlteraRegistrosApsToyParametro(request));
        }

        #region Métodos de seleção de registros - componente
        
        /// <summary>
        /// Each selection action below returns a SelRegistro for the selection component. Because
        /// ApiController binds complex parameter types from the body by default, the filter arrives
        /// as the POST body.
        /// </summary>
        [HttpPostBeltaro("SelRegistroCacTipoAtendimento")]
        public ActionResult<SelRegistro> SelRegistroCacTipoAtendimento(SelRegistroCacTipoAtendimentoRequest filtro)
        {
            return Ok(new MelveLin.CRM.Modulo.CacTipoAtendimentoModulo().SelRegistroCacTipoAtendimento(filtro));
        }

        [HttpPostBeltaro("SelRegistroCategoriaCliente")]
        public ActionResult<SelRegistro> SelRegistroCategoriaCliente(SelecionadosCategoria filtro)
        {
            return Ok(new MelveLin.Faturamento.Modulo.FatCategoriaClienteModulo().SelecionarCategoriasCliente(filtro));
        }

        [HttpPostBeltaro("SelRegistroUsuariosAtivos")]
        public ActionResult<SelRegistro> SelRegistroUsuariosAtivos(SelRegistroUsuariosAtivosModel filtro)
        {
            // Uses the one-argument overload. Several endpoints below call the same method with
            // the same filter type plus a fixed integer, and that integer is the only thing that
            // tells them apart at this layer.
            return Ok(new MelveLin.Geral.Modulos.GerUsuarioModulo().SelRegistroUsuariosAtivos(filtro));
        }

        [HttpPostBeltaro("SelRegistroUsuariosAtivosGeral")]
        public ActionResult<SelRegistro> SelRegistroUsuariosAtivosGeral(SelRegistroUsuariosAtivosModel filtro)
        {
            // This is the same call as SelRegistroUsuariosAtivos but with 5 as the second
            // argument. What that value changes is decided inside GerUsuarioModulo.
            return Ok(new GerUsuarioModulo().SelRegistroUsuariosAtivos(filtro, 5));
        }

        [HttpPostBeltaro("SelRegistroDepartamento")]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro filtro)
        {
            // This is a static call with a fixed second argument of 1. The Resgate variant below
            // instead creates an instance and takes a different request type.
            return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(filtro, 1));
        }

        [HttpPostBeltaro("SelRegistroDepartamentoResgate")]
        public ActionResult<SelRegistro> SelRegistroDepartamentoResgate(ConsultaDepartamentoRequest filtro)
        {
            return Ok(new GerDepartamentoModulo().SelRegistroDepartamentos(filtro));
        }

        [HttpPostBeltaro("SelRegistroVendedores")]
        public ActionResult<SelRegistro> SelRegistroVendedores(VendedorSelRegistro filtro)
        {
            return Ok(new MelveLin.Faturamento.Modulo.FatVendedorModulo().SelRegistroVendedoresCrmPlus(filtro));
        }

        [HttpPostBeltaro("SelRegistroFormaContato")]
        public ActionResult<SelRegistro> SelRegistroFormaContato(MelveLin.CRM.Modulo.CacFormaContatoModulo filtro)
        {
            // The parameter type is the module class itself, so the body is bound into a
            // CacFormaContatoModulo instance, which then serves only as the filter for the
            // module's static method.
            return Ok(MelveLin.CRM.Modulo.CacFormaContatoModulo.SelRegistroFormaContato(filtro));
        }

        [HttpPostBeltaro("SelRegistroTipoContato")] 
        public ActionResult<SelRegistro> SelRegistroTipoContato(SelRegistroTipoRequest filtro)
        {
            return Ok(new MelveLin.CRM.Modulo.CacTipoContatoModulo().SelRegistroTipoContato(filtro));
        }

        [HttpPostBeltaro("SelRegistroCacOrigemTrafego")]
        public ActionResult<SelRegistro> SelRegistroCacOrigemTrafego(SelRegistroOrigemTrafegoRequest filtro)
        {
            return Ok(new MelveLin.CRM.Modulo.CacOrigemTrafegoModulo().SelRegistroCacOrigemTrafego(filtro));
        }

        [HttpPostBeltaro("SelRegistroSubTipoContato")]
        public ActionResult<SelRegistro> SelRegistroSubTipoContato(CacSubTipoContaSelRegistro filtro) 
        {
            return Ok(new MelveLin.CRM.Modulo.CacSubTipoContatoModulo().SelRegistroSubTipoContato(filtro));
        }

        [HttpPostBeltaro("SelRegistroMotivoQuestionario")]
        public ActionResult<SelRegistro> SelRegistroMotivoQuestionario(GerMotivoSelRegistro filtro) 
        {
            // GerMotivoModulo is reached three ways in this controller: this static method, the
            // instance method that returns all fields, and SelRegistroGerMotivo with false for the
            // cancellation variant.
            return Ok(MelveLin.Geral.Modulo.GerMotivoModulo.SelRegistroMotivoQuestionario(filtro));
        }

        [HttpPostBeltaro("SelRegistroTodosDadosGerMotivo")]
        public ActionResult<SelRegistro> SelRegistroTodosDadosGerMotivo(SelRegistroRetornaTodosDadosGerMotivo filtro)
        {
            return Ok(new MelveLin.Geral.Modulo.GerMotivoModulo().SelRegistroTodosDadosGerMotivo(filtro));
        }

        [HttpPostBeltaro("SelRegistroUsuariosRecebimentoReclamacoes")]
        public ActionResult<SelRegistro> SelRegistroUsuariosRecebimentoReclamacoes(SelRegistroUsuariosAtivosModel filtro) 
        {
            // Passes 1, while the Resgate endpoint passes 2, the Alertas endpoint 3 and the Geral
            // endpoint 5. The chosen user-list variant depends only on this literal.
            return Ok(new MelveLin.Geral.Modulos.GerUsuarioModulo().SelRegistroUsuariosAtivos(filtro, 1));
        }

        [HttpPostBeltaro("SelRegistroVendedoresSemBloquearRamal")]
        public ActionResult<SelRegistro> SelRegistroVendedoresSemBloquearRamal(SelRegistroVendedoresSemRamalRequest filtro)
        {
            return Ok(new GerUsuarioModulo().SelRegistroVendedoresSemBloquearRamal(filtro));
        }

        [HttpPostBeltaro("SelRegistroUsuariosResgate")]
        public ActionResult<SelRegistro> SelRegistroUsuariosResgate(SelRegistroUsuariosAtivosModel filtro) 
        {
            return Ok(new MelveLin.Geral.Modulos.GerUsuarioModulo().SelRegistroUsuariosAtivos(filtro, 2));
        }

        [HttpPostBeltaro("SelRegistroTipoInteresse")]
        public ActionResult<SelRegistro> SelRegistroTipoInteresse(SelRegistroTipoInteresseRequest filtro)
        {
            // The second argument is fixed to true by this route rather than taken from the
            // request.
            return Ok(new GerEmpresaModulo().SelRegistroTipoInteresse(filtro, true));
        }

        [HttpPostBeltaro("SelRegistroCacQuestionario")]
        public ActionResult<SelRegistro> SelRegistroCacQuestionario(SelRegistroCacQuestionarioRequest filtro)
        {
            return Ok(MelveLin.CRM.Modulo.CacQuestionarioModulo.SelRegistroCacQuestionario(filtro));
        }

        [HttpPostBeltaro("SelRegistroMotivoQuestionarioCancelamento")]
        public ActionResult<SelRegistro> SelRegistroMotivoQuestionarioCancelamento(SelRegistroGerMotivoRequest filtro) 
        {
            // The second argument is fixed to false here, unlike the other GerMotivoModulo calls,
            // which take no extra flag.
            return Ok(new MelveLin.Geral.Modulo.GerMotivoModulo().SelRegistroGerMotivo(filtro, false));
        }

        [HttpPostBeltaro("SelRegistroCacStatusContato")]
        public ActionResult<SelRegistro> SelRegistroCacStatusContato(SelRegistroCacStatusContato filtro) 
        {
            return Ok(new MelveLin.Modulos.CRM.Cadastros.ManutencaoStatusContatoModulo().SelRegistroCacStatusContato(filtro));
        }

        [HttpPostBeltaro("SelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarca(GerMarcaModulo filtro) 
        {
            // The filter is again the module type itself. A separate fresh GerMarcaModulo runs the
            // query, while the bound instance only carries the filter values, and both boolean
            // flags are fixed to false and true.
            return Ok(new GerMarcaModulo().SelRegistroMarca(filtro, false, true));
        }

        [HttpPostBeltaro("SelRegistroModelo")]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloRequest filtro) 
        {
            return Ok(new MelveLin.Veiculo.Modulo.VeiModeloModulo().SelRegistroModelo(filtro));
        }

        [HttpPostBeltaro("SelRegistroEmpresaRevendaCompra")]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevendaCompra(GerRevendaModulo filtro) 
        {
            // Follows the same pattern with GerRevendaModulo: the body-bound instance is the
            // filter, a new instance runs the query, and the fixed argument is 5.
            return Ok(new GerRevendaModulo().SelRegistroGerRevenda(filtro, 5));
        }

        [HttpPostBeltaro("SelRegistroTextoCarta")]
        public ActionResult<SelRegistro> SelRegistroTextoCarta(SelRegistroTextoCartaRequest filtro)
        {
            return Ok(MelveLin.CRM.Modulo.CacTextoCartaModulo.SelRegistroTextoCarta(filtro));
        }

        [HttpPostBeltaro("SelRegistroOfiTipoServico")]
        public ActionResult<SelRegistro> SelRegistroOfiTipoServico(SelRegistroOfiTipoServicoRequest filtro)
        {
            return Ok(new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro));
        }

        [HttpPostBeltaro("SelRegistroUsuariosRecebimentoAlertas")]
        public ActionResult<SelRegistro> SelRegistroUsuariosRecebimentoAlertas(SelRegistroUsuariosAtivosModel filtro)
        {
            // This is the last user-list variant; it passes 3 to the shared
            // SelRegistroUsuariosAtivos method.
            return Ok(new GerUsuarioModulo().SelRegistroUsuariosAtivos(filtro, 3));
        }


        #endregion

    }
}
