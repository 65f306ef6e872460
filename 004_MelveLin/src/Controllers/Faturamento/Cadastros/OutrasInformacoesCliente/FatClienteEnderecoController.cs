/*
 * Serves the client address screen and the lookups it needs: a selection list of addresses for a
 * client, street-type and state selection lists, a postal-code lookup, and listing, creating,
 * changing and deleting the client's addresses. Address CRUD runs through one
 * FatClienteEnderecoModulo kept in a field. The selection lists and the postal-code lookup each
 * build the module that owns that data. The write actions return the module's message text
 * unchanged.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Models;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/FatClienteEndereco")]
    [ApiController]
    public class FatClienteEnderecoController : MelveLinControllerBase<FatClienteEnderecoController>
    {
        /// <summary>
        /// Created once with the controller instance and shared by the list and write actions.
        /// </summary>
        private readonly FatClienteEnderecoModulo modulo = new FatClienteEnderecoModulo();
        /// <summary>
        /// This action uses plain HttpGet and Route instead of the Beltaro attributes, and it
        /// handles its own exceptions.
        /// </summary>
        [HttpGet]
        [Route("ObterSelRegistroFatClienteEndereco/{ClienteEmissaoNF}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroFatClienteEndereco(int ClienteEmissaoNF)
        {
            try
            {
                // Builds a separate module rather than using the field, and any exception it
                // throws is caught below instead of leaving the action.
                return Ok(new FatClienteEnderecoModulo().SelRegistroFatClienteEndereco(ClienteEmissaoNF));
            }
            catch (Exception ex)
            {
                // The exception is turned into a message with an optional status code and a body;
                // a null code falls back to 500, matching the declared 500 response type.
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }
        [HttpPostBeltaro("SelRegistroTipoVia")]
        public ActionResult<SelRegistro> SelRegistroTipoVia(SelRegistroTipoViaModel model)
        {
            return Ok(new GerTipoviaModulo().SelRegistroTipoVia(model, false));
        }
        [HttpPostBeltaro("SelRegistroEstado")]
        public ActionResult<SelRegistro> SelRegistroEstado(SelRegistroEstadoModel model)
        {
            return Ok(new GerEstadoModulo().SelRegistroEstado(model, false));
        }
        /// <summary>
        /// This attribute lists two program identifiers, while the other write actions in this
        /// controller list only the client-registration one.
        /// </summary>
        [HttpPostBeltaro("ObterCepCadastro", new int[] { (int)EnumProgramas.FatCepCadastro, (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<ObterCepCadastroResult> ObterCepCadastro(ObterCepCadastroRequest model)
        {
            return Ok(new FatCepModulo().ObterCepCadastro(model));
        }
        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClienteEnderecoCompletoModel>> ObterListaClienteEndereco(int cliente)
        {
            return Ok(modulo.ObterListaClienteEndereco(cliente));
        }
        [HttpPostBeltaro("CriaRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> CriaRegistroFatClienteEndereco(FatClienteEnderecoCompletoModel registro)
        {
            return Ok(modulo.CriaRegistroFatClienteEndereco(registro));
        }
        [HttpPutBeltaro("AlteraRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> AlteraRegistroFatClienteEndereco(FatClienteEnderecoEstruturaUpdateModel registro)
        {
            return Ok(modulo.AlteraRegistroFatClienteEndereco(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        [HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{nroEndereco}", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> ExcluiRegistroFatClienteEndereco(int cliente, int nroEndereco)
        {
            return Ok(modulo.ExcluiRegistroFatClienteEndereco(cliente, nroEndereco));
        }
    }
}
