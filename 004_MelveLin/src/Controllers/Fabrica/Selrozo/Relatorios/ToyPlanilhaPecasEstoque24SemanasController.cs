/*
 * Serves one GET endpoint that builds the 24-week parts stock spreadsheet for an Empresa and
 * Revenda from a stored template. It first resolves a 24-week period, then confirms the template
 * exists, and only then hands the type, ids and period to the module as one filter object. Every
 * failure, whether a period error, a missing template or an exception, is returned as 400 with a
 * message from Conexao.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    [Route("Fabrica/Selrozo/Relatorios/ToyPlanilhaPecasEstoque24Semanas")]
    [ApiController]
    public class ToyPlanilhaPecasEstoque24SemanasController : ControllerBase
    {
        private readonly ToyPlanilhaPecasEstoque24SemanasModulo toyPlanilhaPecasEstoque24SemanasModulo = new();
        private readonly ToyArquivoTemplateModulo ArquivoTemplate = new();


        [AcceptVerbs("GET")]
        [Route("ObterPlanilhaPecasEstoque24Semanas/{TipoPlanilha}/{Empresa}/{Revenda}")]
        public ActionResult<Utils.Excel.RetornaPlanilhaExcel> Get(ToyPlanilhaPecasEstoque24SemanasFiltros.TipoPlanilha TipoPlanilha, int Empresa, int Revenda)
        {
            try
            {
                // 24 is the number of weeks requested. The result carries temErro and msgErro, and
                // these are checked before the template lookup or any generation.
                var semanas = new ToyDataSemanaModulo().RetornaPeriodoSemanas(Empresa, Revenda, 24);

                if (semanas.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(semanas.msgErro));
                }

                // The template is looked up by the enum member's name, because ToString on an enum
                // yields that name, so renaming the member changes the key that is searched for.
                if (ArquivoTemplate.VerificarArquivo(ToyTemplate.ToyTemplate_PlanilhaPecasEstoque24Semanas.ToString()))
                {
                    var planilha = toyPlanilhaPecasEstoque24SemanasModulo.GeraPlanilhaExcel(
                        new ToyPlanilhaPecasEstoque24SemanasFiltros(TipoPlanilha, Empresa, Revenda, semanas));
                    // The spreadsheet is wrapped in an anonymous object, so clients read it from a
                    // dados property and not from the response root.
                    return Ok(new
                    {
                        dados = planilha
                    });
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o template " + ToyTemplate.ToyTemplate_PlanilhaPecasEstoque24Semanas.ToString() + " (toy_arquivo_template)."));
                }
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }
    }
}
