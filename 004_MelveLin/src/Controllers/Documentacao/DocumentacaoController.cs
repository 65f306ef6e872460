using System.Collections.Generic;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Documentacao
{
    /// <summary>
    /// A literal route rather than a constant, and the only controller here placed in the MelveLin
    /// Swagger group.
    /// </summary>
    [Route("Documentacao")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "MelveLin")]
    public class DocumentacaoController : ControllerBase
    {
        [HttpGet]
        [Route("ObterEnderecosModulos")]
        public List<string> ObterEnderecosModulos()
        {
            List<string> enderecosModulos = new();

            // Builds one relative path per module, e.g. module "Financeiro" gives
            // "./swagger/Financeiro/swagger.json". No modules gives an empty list, not an error.
            AssemblyUtils.ObterModulos().ForEach(c => enderecosModulos.Add("./swagger/" + c +"/swagger.json"));

            return enderecosModulos;
        }

        [HttpGet]
        [Route("ObterPlanilhaApi")]
        public ActionResult ObterPlanilhaApi(bool todasApi = false)
        {
            return File(new GerarApiExcelModulo().CriarExcel(todasApi), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "PlanilhaApi.xlsx");
        }
    }
}
