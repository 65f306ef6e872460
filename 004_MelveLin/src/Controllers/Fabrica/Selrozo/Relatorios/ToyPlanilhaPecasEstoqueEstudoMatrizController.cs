/*
 * Serves one GET endpoint that builds the parts stock study spreadsheet in one of two forms chosen
 * by TipoGeracao: E uses the stock template and M uses the matrix template. A 24-week period is
 * resolved for the Empresa and Revenda, and the period error, the template for the chosen form and
 * the type itself are then checked in that order before the module generates the file. Every
 * failure is returned as 400 with a message from Conexao.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    [Route("Fabrica/Selrozo/Relatorios/ToyPlanilhaPecasEstoqueEstudoMatriz")]
    [ApiController]
    public class ToyPlanilhaPecasEstoqueEstudoMatrizController : ControllerBase
    {
        [AcceptVerbs("GET")]
        [Route("ObterPlanilhaPecasEstoqueEstudoMatriz/{Empresa}/{Revenda}/{TipoGeracao}")]
        public ActionResult<Utils.Excel.RetornaPlanilhaExcel> GetPlanilha(int Empresa, int Revenda, string TipoGeracao)
        {
            try
            {
                // The period and the module are both built before TipoGeracao is checked, so a
                // request with an invalid type still runs the period lookup.
                var semanas = new ToyDataSemanaModulo().RetornaPeriodoSemanas(Empresa, Revenda, 24);
                var arquivoTemplateModulo = new ToyArquivoTemplateModulo();
                // The module receives an empty string and 0 as its last two arguments; generation
                // parameters come later through GeraPlanilhaPecasEstoqueEstudoMatriz.
                var modulo = new ToyPlanilhaPecasEstoqueEstudoMatrizModulo(Empresa, Revenda, "", 0);

                if (semanas.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(semanas.msgErro));
                }
                else if (TipoGeracao == "E" && !arquivoTemplateModulo.VerificarArquivo(ToyTemplate.ToyTemplate_PlanilhaPecasEstoqueEstudoMatriz_Estoque.ToString()))
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o template " + ToyTemplate.ToyTemplate_PlanilhaPecasEstoqueEstudoMatriz_Estoque.ToString() + " (toy_arquivo_template)."));
                }
                else if (TipoGeracao == "M" && !arquivoTemplateModulo.VerificarArquivo(ToyTemplate.ToyTemplate_PlanilhaPecasEstoqueEstudoMatriz_Matriz.ToString()))
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o template " + ToyTemplate.ToyTemplate_PlanilhaPecasEstoqueEstudoMatriz_Matriz.ToString() + " (toy_arquivo_template)."));
                }
                else if (TipoGeracao != "E" && TipoGeracao != "M")
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Tipo de Geração inválido, informe E ou M."));
                }
                else
                {
                    // Only E or M reaches this point, with its template confirmed; the same letter
                    // is passed to the module to pick the layout.
                    var planilha = modulo.GeraPlanilhaPecasEstoqueEstudoMatriz(semanas, TipoGeracao);
                    return Ok(new
                    {
                        dados = planilha
                    });
                }
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }
    }
}
