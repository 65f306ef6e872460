using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// The same route prefix serves two things: carriers per city, and the client's primary and
    /// secondary transport.
    /// </summary>
    [Route("Faturamento/Cadastros/Transportadora")]
    [ApiController]
    public class FatTransportadoraCidadeController : MelveLinControllerBase<FatTransportadoraCidadeController>
    {
        /// <summary>
        /// One shared module serves the list and the create, update and delete actions. The
        /// transport and state lookups create their own modules.
        /// </summary>
        private readonly FatTransportadoraCidadeModulo modulo = new FatTransportadoraCidadeModulo();

        /// <summary>
		/// Obtem informações de visualização e edição do input Transporte
		/// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        [HttpGetBeltaro("InputVisiveisTransporte/{empresa}/{revenda}")]
        public ActionResult<InputVisiveisTransporteResult> InputVisiveisTransporte(int empresa, int revenda)
        {
            // Returns which transport inputs are visible or editable for the given company and
            // dealership, so the screen can adapt per dealership.
            return Ok(modulo.InputVisiveisTransporte(empresa, revenda));
        }

        /// <summary>
        /// Obtem o transporte primario e secundario do cliente informado.
        /// </summary>
        /// <param name="cliente"></param>
        /// <returns></returns>
        [HttpGetBeltaro("ConsultaTransporteFatCliente/{cliente}")]
        public ActionResult<ConsultaTransporteFatClienteModel> ConsultaTransporteFatCliente(int cliente)
        {
            // Primary and secondary transport are read through the client module, not the
            // carrier-city module.
            return Ok(new FatClienteModulo().ConsultaTransporteFatCliente(cliente));
        }

        /// <summary>
        /// Altera o transporte primario e secundario do cliente.
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        [HttpPutBeltaro("AlteraTransporteFatCliente", new int[] { 412 })]
        public ActionResult<string> AlteraTransporteFatCliente(AlteraTransporteFatClienteRequest registro)
        {
            // The module's result is returned as is, whereas several other controllers reply with
            // fixed text.
            return Ok(new FatClienteModulo().AlteraTransporteFatCliente(registro));
        }

        /// <summary>
        /// Obtem os UFs dos Transportadoras
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("SelRegistroUf", new int[] { 412 })]
        public ActionResult<SelRegistro> SelRegistroUf(SelRegistroEstadoModel registro)
        {
            // Although it is a lookup, this action passes 412 to its attribute like the write
            // actions do, and it sends a fixed false.
            return Ok(new GerEstadoModulo().SelRegistroEstado(registro, false));
        }

        /// <summary>
		/// Obter lista de registros de Transportadora Cidade
		/// </summary>
		/// <param name="cliente"></param>
		[HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatTransportadoraCidadeModel>> ListaRegistrosFatTransportadoraCidade(int cliente)
        {
            return Ok(modulo.ObterListaFatTransportadoraCidade(cliente));
        }

        /// <summary>
		/// Criar um registro de Transportadora Cidade
		/// </summary>
		/// <param name="registro"></param>
		[HttpPostBeltaro("CriaRegistro", new int[] { 412 })]
        public ActionResult<string> CriaRegistroFatTransportadoraCidade(FatTransportadoraCidadeModel registro)
        {
            return Ok(modulo.CriaRegistroFatTransportadoraCidade(registro));
        }

        /// <summary>
		/// Alterar um registro de Transportadora Cidade
		/// </summary>
		/// <param name="registro"></param>
		[HttpPutBeltaro("AlteraRegistro", new int[] { 412 })]
        public ActionResult<string> AlteraRegistroFatTransportadoraCidade(FatTransportadoraCidadeEstruturaUpdateModel registro)
        {
            return Ok(modulo.AlteraRegistroFatTransportadoraCidade(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
		/// Excluir um registro de Transportadora Cidade
		/// </summary>
		/// <param name="cliente"></param>
        /// <param name="sequencia"></param>
		[HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{sequencia}", new int[] { 412 })]
        public ActionResult<string> ExcluiRegistroFatTransportadoraCidade(int cliente, int sequencia)
        {
            // A carrier-city row is addressed by client and sequence.
            return Ok(modulo.ExcluiRegistroFatTransportadoraCidade(cliente, sequencia));
        }
    }
}
