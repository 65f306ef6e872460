/*
 * Handles POST endpoints under Oficina/RequisicaoServicoTerceiros for an approver lookup, supplier
 * validation, loading the third-party requisition screen and saving a requisition. Each action
 * creates its module on every call and returns the result through Ok without catching exceptions.
 * RequisitarTerceiro accepts the same ConsultaRequisicaoTerceiroResult type that
 * ConsultaRequisicaoTerceiro returns, so one shape travels from load to save.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [Route("Oficina/RequisicaoServicoTerceiros"), ApiController]
    public class RequisicaoTerceiroController : MelveLinControllerBase<RequisicaoTerceiroController>
    {
        /// <summary>
        /// Distinct from the GET action of the same name under
        /// Oficina/OrdemServico/RequisicaoServicoTerceiros: this one is a POST that calls
        /// GerUsuarioModulo with a SelRegistroUsuarioAprovadorRequest.
        /// </summary>
        [HttpPostBeltaro("SelRegistroUsuarioAprovador")]
        public ActionResult<SelRegistro> SelRegistroUsuarioAprovador(SelRegistroUsuarioAprovadorRequest identificador)
        {
            return Ok(new GerUsuarioModulo().SelRegistroUsuarioAprovador(identificador));
        }

        /// <summary>
        /// Pesquisa o fornecedor selecionado
        /// </summary>
        [HttpPostBeltaro("ValidaFornecedor")]
        public ActionResult<ValidaFornecedorResult> ValidaFornecedor(ValidaFornecedorRequest identificador)
        {

            return Ok(new RequisicaoTerceiroModulo().ValidaFornecedor(identificador));
        }

        /// <summary>
        /// Informações para inicialização da tela de Requisição de Serviço de Terceiro
        /// </summary>        

        [HttpPostBeltaro("ConsultaRequisicaoTerceiro")]
        public ActionResult<ConsultaRequisicaoTerceiroResult> ConsultaRequisicaoTerceiro(TelaRequisicaoServicoTerceiroRequest identificador)
        {
            // Every call builds a new RequisicaoTerceiroModulo, so no module state carries over
            // from ValidaFornecedor to this call or to RequisitarTerceiro.
            return Ok(new RequisicaoTerceiroModulo().ConsultaRequisicaoTerceiro(identificador));
        }

        /// <summary>
        /// Informações para salvar de requisição de terceiro
        /// </summary>  
        [HttpPostBeltaro("RequisitarTerceiro")]
        public ActionResult<ConsultaRequisicaoTerceiroResult> RequisitarTerceiro(ConsultaRequisicaoTerceiroResult identificador)
        {
            // The client sends back the ConsultaRequisicaoTerceiroResult it received, and the
            // module's result of the same type is returned.
            return Ok(new RequisicaoTerceiroModulo().RequisitarTerceiro(identificador));
        }

    }
}
