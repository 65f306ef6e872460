using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// Seleção de Cliente Investimento
    /// </summary>
    [Route("Faturamento/Cliente/InvestPrevistos")]
    [ApiController]
    public class FatClienteInvestimentoController : MelveLinControllerBase<FatClienteInvestimentoController>
    {
        /// <summary>
        /// The module is created with the controller, so each request gets its own instance and
        /// shares no state across requests.
        /// </summary>
        private readonly FatClienteInvestimentoModulo modulo = new FatClienteInvestimentoModulo();

        /// <summary>
        /// Obter uma lista de investimentos do cliente
        /// </summary>
        /// <returns>Uma lista de investimentos do cliente</returns>
        /// <response code="200">Retorna uma lista de investimentos do cliente</response>
        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClienteInvestimentoModel>> ListaRegistrosFatClienteInvestimento(int cliente)
        {
            return Ok(modulo.ObterClienteInvestimento(cliente));
        }

        /// <summary>
        /// Cadastrar um novo investimento
        /// </summary>
        /// <response code="200">Cliente Investimento - cadastrado com sucesso! </response>
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroFatClienteInvestimento(FatClienteInvestimentoModel registro)
        {
            // The 412 given to the attribute is the status for business-rule failures, while the
            // module's string message is returned with 200.
            return Ok(modulo.CriaClienteInvestimento(registro));
        }

        /// <summary>
        /// Atualizar o valor de um investimento
        /// </summary>
        /// <response code="200">Cliente Investimento - alterado com sucesso! </response>
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroFatClienteInvestimento(FatClienteInvestimentoModel registro)
        {
            return Ok(modulo.AlteraClienteInvestimento(registro));
        }

        /// <summary>
        /// Excluir o investimento de um Cliente
        /// </summary>
        /// <response code="200">Cliente Investimento - excluído com sucesso!</response>
        [HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{investimento}", 412)]
        public ActionResult<string> ExcluiRegistroFatClienteInvestimento(int cliente, int investimento)
        {
            // Both the client and the investment code are needed to delete a row, because one
            // client can hold several investments.
            return Ok(modulo.ExcluiRegistroFatClienteInvestimento(cliente, investimento));
        }

        /// <summary>
        /// Obter a lista de investimentos relacionada ao possível equipamento de destino.
        /// </summary>
        /// <returns>Uma lista de investimentos</returns>
        /// <response code="200">Retorna a lista de investimentos</response>
        [HttpGetBeltaro("ObterListaInvestimentoEquip/{cliente}/{investimento}")]
        public ActionResult<List<FatClienteInvestimentoModel>> ObterListaInvestimentoEquip(int cliente, int investimento)
        {
            // This uses the equipment module rather than the investment module, so equipment rows
            // are listed here by client and investment.
            return Ok(new FatClienteInvestimentoEquipModulo().ObterListaInvestimentoEquip(cliente, investimento));
        }
    }
}
