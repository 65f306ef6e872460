using System.Collections.Generic;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Geral;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Checkout
{
    [Route("Mobile/Oficina/Checkout")]
    [ApiController]
    public class MobileCheckoutOficinaController : MelveLinControllerBase<MobileCheckoutOficinaController>
    {
        /// <summary>
        /// A new module instance per request, since the controller is created per request.
        /// </summary>
        private readonly MobileCheckoutOficinaModulo modulo = new MobileCheckoutOficinaModulo();

        /// <summary>
        /// Efetua a obtenção da estrutura de checkout da oficina 
        /// </summary>
        /// <param name="Empresa">Empresa a ser obtida a estrutura</param>
        [HttpGetBeltaro("Checklist/{Empresa}")]        
        public ActionResult<List<MobileCheckoutOficinaChecklistResponse>> ObterChecklist(int Empresa)
        {
            // Returns the checklist structure for one company, with no dealership in the route.
            return Ok(this.modulo.ObterEstruturaChecklist(Empresa));
        }

        /// <summary>
        /// Efetua a obtenção de um checkout 
        /// </summary>
        [HttpGetBeltaro("{Empresa}/{Revenda}", 412)]        
        public ActionResult<MobileCheckoutOficinaCapaDadosChecklistResponse> Obter(int Empresa, int Revenda, long? nroCheckout, long? nroCheckin, int? nroOs)
        {
            // The checkout, check-in and order numbers are optional query values, so any subset
            // may be null. The module decides which one identifies the checkout.
            return Ok(this.modulo.ObterCheckout(new MobileCheckoutOficinaChecklistRequest() 
            { 
                Empresa = Empresa, Revenda = Revenda, NroCheckout = nroCheckout, NroCheckin = nroCheckin,
                NroOs = nroOs
            }));
        }

        /// <summary>
        /// Efetua a obtenção das ordens de serviço relacionada a uma checkout
        /// </summary>        
        [HttpGetBeltaro("{Empresa}/{Revenda}/{NroCheckin}")]        
        public ActionResult<List<int>> Obter(int Empresa, int Revenda, long NroCheckin)
        {
            // This overload differs from the one above only by the third route segment, which is
            // what lets routing tell the two apart.
            return Ok(this.modulo.ObterOrdensServico(Empresa, Revenda, NroCheckin));
        }

        /// <summary>
        /// Efetua a atualização de um checkout 
        /// </summary>        
        [HttpPostBeltaro("", 412)]
        public ActionResult<long> Atualiza(MobileCheckoutOficinaChecklistCheckoutRequest pParametros)
        {
            // Returns the number produced by the module for the saved checkout.
            return Ok(this.modulo.AtualizaCheckout(pParametros));                        
        }

        /// <summary>
        /// Efetua a atualização das ordens de serviços relacionadas a um checkout
        /// </summary>
        [HttpPostBeltaro("OrdemServico")]
        public ActionResult<bool> Atualiza(MobileCheckoutOficinaAlteraCheckoutRequest pParametros)
        {
            // The response is true whenever the module returns without throwing.
            this.modulo.AlteraNroOs(pParametros);

            return Ok(true);
        }

        /// <summary>
        /// Efetua a atualização da assinatura 
        /// </summary>        
        [HttpPostBeltaro("Assinatura", 412)]     
        public ActionResult<bool> Atualiza(MobileCheckoutOficinaAssinaturaRequest pParametros)
        {
            this.modulo.AlteraAssinatura(pParametros);
            return Ok(true);
        }

        /// <summary>
        /// Efetua a geração do PDF do checkout 
        /// </summary>        
        [HttpPostBeltaro("PDF")]     
        public ActionResult<byte[]> GerarPDF(MobileCheckoutOficinaPdfRequest pParametros)
        {
            // Arguments are evaluated left to right, so nomeArquivo is assigned by GerarPDF before
            // it is passed as the file name.
            return new FileResponse(this.modulo.GerarPDF(pParametros, out string nomeArquivo), nomeArquivo, "application/pdf");
        }
    }
}
