using System.Collections.Generic;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// Routes under Faturamento/Cliente/PeriodoTroca. The write endpoints pass 412 to the Beltaro
    /// attributes while the read endpoints pass nothing, so the two groups are configured
    /// differently.
    /// </summary>
    [Route("Faturamento/Cliente/PeriodoTroca")]
    [ApiController]
    public class FatClientePeriodoTrocaController : MelveLinControllerBase<FatClientePeriodoTrocaController>
    {
        /// <summary>
        /// One module instance per controller instance; every action here except SelRegistroModelo
        /// goes through it.
        /// </summary>
        private readonly FatClientePeriodoTrocaModulo modulo  = new FatClientePeriodoTrocaModulo();

        /// <summary>
		/// Obtem informações de visualização e edição do input PeriodoTroca
		/// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        [HttpGetBeltaro("InputVisiveisPeriodoTroca/{empresa}/{revenda}")]
        public ActionResult<InputVisiveisPeriodoTrocaModel> InputVisiveisPeriodoTroca(int empresa, int revenda)
        {
            return Ok(modulo.InputVisiveisPeriodoTroca(empresa, revenda));
        }

        /// <summary>
        /// Busca os modelos de veiculo
        /// </summary>
        /// <returns></returns>
        [HttpPostBeltaro("SelRegistroModelo")]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloRequest registro)
        {
            // This local deliberately shadows the modulo field, so the model lookup goes to the
            // vehicle module and not the period module.
            VeiModeloModulo modulo = new VeiModeloModulo();
            // The fixed 0 and false are passed unchanged for every request; the caller cannot
            // override them.
            return Ok(modulo.SelRegistroModelo(registro, 0, false));
        }

        /// <summary>
		/// Obter lista de registros de troca período
		/// </summary>
		/// <param name="cliente"></param>
		[HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClientePeriodoTrocaModel>> ListaRegistrosFatClientePeriodoTroca(int cliente)
        {
            // The trailing null is passed the same way by every action in this controller.
            return Ok(modulo.ObterListaFatClientePeriodoTroca(cliente, null));
        }
        
		/// <summary>
		/// Criar um registro de troca período
		/// </summary>
		/// <param name="registro"></param>
		[HttpPostBeltaro("CriaRegistro", new int[] { 412 })]
        public ActionResult<string> CriaRegistroFatClientePeriodoTroca(FatClientePeriodoTrocaModel registro)
        {
            return Ok(modulo.CriaRegistroFatClientePeriodoTroca(registro, null));
        }

		/// <summary>
		/// Alterar um registro de troca período
		/// </summary>
		/// <param name="registro"></param>
		[HttpPutBeltaro("AlteraRegistro", new int[] { 412 })]
        public ActionResult<string> AlteraRegistroFatClientePeriodoTroca(FatClientePeriodoTrocaEstruturaUpdateModel registro)
        {
            // The update body carries both the new data and the identifier of the record being
            // replaced, so the key can change in one call.
            return Ok(modulo.AlteraRegistroFatClientePeriodoTroca(registro.NovosDadosRegistro, registro.IdentificadorRegistro, null));
        }

		/// <summary>
		/// Excluir um registro de troca período
		/// </summary>
		/// <param name="cliente"></param>
        /// <param name="modelo"></param>
		[HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{modelo}", new int[] { 412 })]
        public ActionResult<string> ExcluiRegistroFatClientePeriodoTroca(int cliente, string modelo)
        {
            // The model code arrives as a string path segment, so the route takes it as text, not
            // a number.
            return Ok(modulo.ExcluiRegistroFatClientePeriodoTroca(cliente, modelo, null));
        }
    }
}
