/*
 * Serves one GET endpoint that builds the parts stock spreadsheet with a service rate (Taxa). The
 * rate is validated first, outside the try block, for a range of 0 to 100 and for at most two
 * decimals. The 24-week period is then resolved and the template's presence confirmed before the
 * module generates the file. Rate errors, period errors, a missing template and exceptions all
 * come back as 400 with a Conexao message.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Text.RegularExpressions;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    [Route("Fabrica/Selrozo/Relatorios/ToyPlanilhaPecasEstoqueTaxaServico")]
    [ApiController]
    public class ToyPlanilhaPecasEstoqueTaxaServicoController : ControllerBase
    {
        private readonly ToyPlanilhaPecasEstoqueTaxaServicoModulo toyPlanilhaPecasEstoqueTaxaServicoModulo = new();
        private readonly ToyArquivoTemplateModulo ArquivoTemplate = new();


        [AcceptVerbs("GET")]
        [Route("ObterPlanilhaPecasEstoqueTaxaServico/{Taxa}/{Empresa}/{Revenda}")]
        public ActionResult<Utils.Excel.RetornaPlanilhaExcel> Get(double Taxa, int Empresa, int Revenda)
        {
            // The bounds are inclusive, so 0 and 100 both pass; this check runs before any period
            // or template work.
            if (Taxa < 0 || Taxa > 100)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Taxa não pode ser menor que 0.00 nem maior que 100.00."));
            }
            else if (RegexExtensions.Match(Taxa.ToString(), @"\d+\,\d{3}", RegexOptions.IgnoreCase).Success)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Informar no máximo 2 casas decimais."));
            }
            try
            {
                // Same 24-week period lookup as the other spreadsheet endpoints, done only after
                // the rate passes.
                var semanas = new ToyDataSemanaModulo().RetornaPeriodoSemanas(Empresa, Revenda, 24);

                if (semanas.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(semanas.msgErro));
                }

                if (ArquivoTemplate.VerificarArquivo(ToyTemplate.ToyTemplate_PlanilhaPecasEstoqueTaxaServico.ToString()))
                {
                    // The validated rate goes into the filter object together with the ids and
                    // period, so the module gets everything in one value.
                    var planilha = toyPlanilhaPecasEstoqueTaxaServicoModulo.GeraPlanilhaExcel(
                        new ToyPlanilhaPecasEstoqueTaxaServicoFiltros(Taxa, Empresa, Revenda, semanas));
                    return Ok(new
                    {
                        dados = planilha
                    });
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o template " + ToyTemplate.ToyTemplate_PlanilhaPecasEstoqueTaxaServico.ToString() + " (toy_arquivo_template)."));
                }
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }
    }
}
