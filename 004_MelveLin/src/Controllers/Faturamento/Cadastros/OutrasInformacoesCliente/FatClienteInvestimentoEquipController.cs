using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// Alteração dos equipamentos necessários por parte do cliente
    /// </summary>
    [Route("Faturamento/Cliente/AlteracaoEquipamentosNecessarios")]
    [ApiController]
    public class FatClienteInvestimentoEquipController : MelveLinControllerBase<FatClienteInvestimentoEquipController>
    {
        /// <summary>
        /// A new equipment module is made for each request, the same way as in the investment
        /// controller.
        /// </summary>
        private readonly FatClienteInvestimentoEquipModulo modulo = new FatClienteInvestimentoEquipModulo();

        /// <summary>
        /// Obter as propriedades dos campos da query
        /// </summary>
        /// <returns>As propriedades dos campos da query</returns>
        /// <response code="200">Retorna as propriedades dos campos da query</response>
        [HttpGetBeltaro("InputVisiveisEquipamentosNecessarios/{empresa}/{revenda}")]
        public ActionResult<FatClienteInvestimentoEquipModel> InputVisiveisEquipamentosNecessarios(int empresa, int revenda)
        {
            // The field visibility depends on both company and resale, so the same screen can show
            // different inputs for each resale.
            return Ok(modulo.InputVisiveisEquipamentosNecessarios(empresa, revenda));
        }

        /// <summary>
        /// Obter um registro de marca
        /// </summary>
        /// <returns>Tabela com as marcas resultantes para a consulta</returns>
        /// <response code="200">Retorna a tabela com as marcas cadastradas</response>
        [HttpPostBeltaro("SelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarca(MelveLin.Geral.Modulos.GerMarcaModulo identificador)
        {
            // The parameter type is the brand module class itself, not a request model, so the
            // posted body is bound straight onto a module instance.
            return Ok(new GerMarcaModulo().SelRegistroMarca(identificador));
        }

        /// <summary>
        /// Obter um registro de Modelo
        /// </summary>
        /// <returns>Tabela com os registros de modelo resultantes para a consulta</returns>
        /// <response code="200">Retorna a tabela com os modelos cadastrados</response>
        [HttpPostBeltaro("SelRegistroModelo")]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloMarcaRequest identificador)
        {
            // This uses the vehicle model module, and the request carries the brand so the model
            // search can be filtered by it.
            return Ok(new VeiModeloModulo().SelRegistroModeloMarca(identificador));
        }

        /// <summary>
        /// Obter um registro de investimento de um cliente
        /// </summary>
        /// <returns>Um registro com os equipamentos necessários</returns>
        /// <response code="200">Retorna o registro com os equipamentos necessários</response>
        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<FatClienteInvestimentoEquipModel> ObtemRegistroFatClienteInvestimentoEquip(FatClienteInvestimentoEquipBaseModel identificador)
        {
            // This is a POST that reads data, because the lookup key is a composite model sent in
            // the body rather than in the route.
            return Ok(modulo.ObterRegistroFatClienteInvestimentoEquip(identificador));
        }

        /// <summary>
        /// Cadastro de uma nova relação de equipamento.
        /// </summary>
        /// <response code="200">Registro criado com sucesso! </response>
        [HttpPostBeltaro("CriaClienteInvestimentoEquip", 412)]
        public ActionResult<string> CriaClienteInvestimentoEquip(FatClienteInvestimentoEquipModel registro)
        {
            // This calls the screen variant of the module's create method, not a plain create.
            return Ok(modulo.CriaClienteInvestimentoEquipTela(registro));
        }


        /// <summary>
        /// Atualiza os dados na relação de equipamento.
        /// </summary>
        /// <response code="200">Registro Alterado com sucesso! </response>
        [HttpPutBeltaro("AlteraClienteInvestimentoEquip", 412)]
        public ActionResult<string> AlteraClienteInvestimentoEquip(FatClienteInvestimentoEquipModel registro)
        {
            return Ok(modulo.AlteraClienteInvestimentoEquip(registro));
        }

        /// <summary>
        /// Excluir o registro de investimento de um Cliente
        /// </summary>
        /// <response code="200">Cliente Investimento - excluído com sucesso!</response>
        [HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{investimento}/{equipamento}", 412)]
        public ActionResult<string> ExcluiRegistroFatClienteInvestimentoEquip(int cliente, int investimento, int equipamento)
        {
            // An equipment row is identified by client, investment and equipment together, so all
            // three are needed to delete one.
            return Ok(modulo.ExcluiRegistroFatClienteInvestimentoEquip(cliente, investimento, equipamento));
        }
    }
}
