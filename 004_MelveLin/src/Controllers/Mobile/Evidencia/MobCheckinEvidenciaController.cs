using System.Threading.Tasks;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Evidencia
{
    [Route("Mobile/Checkin/Evidencia")]
    [ApiController]
    public class MobCheckinEvidenciaController : MelveLinControllerBase<MobCheckinEvidenciaController>
    {        
        /// <summary>
        /// A new module instance per request, since the controller is created per request.
        /// </summary>
        private readonly MobCheckinEvidenciaModulo modulo = new MobCheckinEvidenciaModulo();

        /// <summary>
        /// Efetua a obtenção dos dados de um CheckIn
        /// </summary>        
        [HttpGetBeltaro("{Empresa}/{Revenda}/{NroCheckin}/{NroEvidencia}")]
        public ActionResult<MobCheckinEvidenciaModel> Obter(int Empresa, int Revenda, long NroCheckin, int NroEvidencia)
        {
            // An evidence item is identified by company, dealership, check-in and evidence number.
            return Ok(this.modulo.Obter(Empresa, Revenda, NroCheckin, NroEvidencia));
        }

        /// <summary>
        /// Efetua a obtenção da evidência do tipo Assinatura de um Checkin
        /// </summary>        
        [HttpPostBeltaro("AssinaturaCliente")]
        public ActionResult<MobCheckinEvidenciaModel> ObterAssinaturaCliente(ObterAssinaturaCheckinModel parametros)
        {
            // Only the first element is returned. A null list yields a null body, while an empty
            // list throws ArgumentOutOfRangeException.
            return Ok(this.modulo.ObterAssinaturaCheckinCliente(parametros)?[0]);
        }

        /// <summary>
        /// Efetua a obtenção da evidência do tipo Assinatura de um CheckOut
        /// </summary>        
        [HttpPostBeltaro("AssinaturaClienteCheckout")]
        public ActionResult<MobCheckinEvidenciaModel> ObterAssinaturaClienteCheckout(ObterAssinaturaCheckinModel parametros)
        {
            // Same first-element rule as the check-in signature: a null list gives a null body,
            // and an empty list throws.
            return Ok(this.modulo.ObterAssinaturaCheckoutCliente(parametros)?[0]);
        }

        /// <summary>
        /// Efetua a obtenção da evidência do tipo Assinatura de uma Ordem de Serviço
        /// </summary>        
        [HttpPostBeltaro("AssinaturaClienteOs")]
        public ActionResult<MobCheckinEvidenciaModel> ObterAssinaturaClienteOs(ObterAssinaturaCheckinModel parametros)
        {
            // Same first-element rule: a null list gives a null body, and an empty list throws.
            return Ok(this.modulo.ObterAssinaturaOsCliente(parametros)?[0]);
        }

        /// <summary>
        /// Efetua a obtenção da evidência do tipo Assinatura de uma Ordem de Serviço Retirada
        /// </summary>        
        [HttpPostBeltaro("AssinaturaClienteOsRetirada")]
        public ActionResult<MobCheckinEvidenciaModel> ObterAssinaturaClienteOsRetirada(ObterAssinaturaCheckinModel parametros)
        {
            // Same first-element rule: a null list gives a null body, and an empty list throws.
            return Ok(this.modulo.ObterAssinaturaOsRetiradaCliente(parametros)?[0]);
        }

        /// <summary>
        /// Efetua a atualização de uma evidencia 
        /// </summary>        
        [HttpPostBeltaro("", 412)]
        [Consumes("multipart/form-data")]
        public async Task<ActionResult<int>> Atualiza()
        {
            // Multipart body, so the evidence request is built from the form instead of a bound
            // parameter.
            var parametros = GetForm<MobCheckinEvidenciaRequest>();
            var retorno = await this.modulo.Atualiza(parametros);

            return Ok(retorno);
        }

        /// <summary>
        /// Efetua a deleção de uma evidência
        /// </summary>
        [HttpDeleteBeltaro("{Empresa}/{Revenda}/{NroCheckin}/{NroEvidencia}")]        
        public ActionResult<bool> Deleta(int Empresa, int Revenda, long NroCheckin, int NroEvidencia)
        {
            // Uses the same four keys as the GET. The response is true whenever the module returns
            // without throwing.
            this.modulo.Deleta(Empresa, Revenda, NroCheckin, NroEvidencia);
            return Ok(true);
        }
    }
}
