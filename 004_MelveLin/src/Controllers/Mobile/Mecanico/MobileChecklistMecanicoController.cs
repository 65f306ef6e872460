/*
 * Serves the mechanic checklist endpoints under Mobile/Oficina/Mecanico/Checklist: reading an
 * attendance by service order or check-in number, generating a PDF, generating a service order
 * from a checklist, populating a checklist and reading a service order's service quantity. Every
 * action forwards its arguments unchanged to one module field and returns that module's result in
 * a 200 OK.
 */
using MelveLin.DTO.Models.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Mecanico
{
    [Route("Mobile/Oficina/Mecanico/Checklist")]
    [ApiController]
    public class MobileChecklistMecanicoController : MelveLinControllerBase<MobileChecklistMecanicoController>
    {        
        private readonly MobileChecklistMecanicoModulo modulo = new MobileChecklistMecanicoModulo();

        /// <summary>
        /// nroOs and nroCheckin are query values that default to null when absent, and both are
        /// passed on as they arrive without any check here.
        /// </summary>
        [HttpGetBeltaro("Atendimento/{Empresa}/{Revenda}", 412)]
        public ActionResult<ObterAtendimentoChecklistMecanicoModel> ObterAtendimento(int Empresa, int Revenda, int? nroOs = null, int? nroCheckin = null)
        {
            return Ok(this.modulo.ObterAtendimento(Empresa, Revenda, nroOs, nroCheckin));
        }

        /// <summary>
        /// Efetua a geração do PDF da OS
        /// </summary>
        /// <param name="parametros">Dados do PDF da OS</param>
        [HttpPostBeltaro("PDF", 412)]
        public ActionResult<string> Imprime(ImprimirRelatorioChecklistMecanicoModel parametros)
        {           
            return Ok(this.modulo.Imprime(parametros));
        }

        /// <summary>
        /// Efetua a geração da OS a partir de um checklist
        /// </summary>
        /// <param name="parametros">Dados da OS</param>
        [HttpPostBeltaro("OrdemServico", 412)]
        public ActionResult<int> GerarOS(GravaOsChecklistMecanicoModel parametros)
        {
            return Ok(this.modulo.GerarOS(parametros));
        }

        /// <summary>
        /// Only the two route values are sent and no body is read; true is returned once the module
        /// call finishes without throwing.
        /// </summary>
        [HttpPostBeltaro("{Empresa}/{Revenda}", 412)]
        public ActionResult<bool> PopulaChecklist(int Empresa, int Revenda)
        {
            this.modulo.PopulaChecklist(Empresa, Revenda);            
            return Ok(true);
        }

        /// <summary>
        /// All three route segments are required here, so NroOs is a plain int, unlike the optional
        /// nroOs query value of ObterAtendimento.
        /// </summary>
        [HttpGetBeltaro("OrdemServico/Servicos/Quantidade/{Empresa}/{Revenda}/{NroOs}")]
        public ActionResult<decimal> ObterQuantidadeServicos(int Empresa, int Revenda, int NroOs)
        {            
            return Ok(this.modulo.ObterQuantidadeServico(Empresa, Revenda, NroOs));
        }
    }
}
