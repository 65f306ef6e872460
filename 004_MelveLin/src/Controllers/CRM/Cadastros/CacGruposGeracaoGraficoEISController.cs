/*
 * Exposes HTTP endpoints under CRMPlus/Cadastros/GruposGeracaoGraficosEIS that list, insert, alter
 * and delete the groups of a company, each one forwarding to a single
 * CacGruposGeracaoGraficoEISModulo held in a field. Alter and delete first ask VerificaBanco
 * whether the company/group pair exists. When it does not, they return 400 with a text naming both
 * values, so the module's write runs only after that check passes. Exceptions from the module are
 * turned into a user message through the Conexao singleton and sent as the body of a 404 for the
 * read and a 400 for the writes.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.CRM.Cadastros
{
    // Cadastros
    [Route("CRMPlus/Cadastros/GruposGeracaoGraficosEIS")]
    [ApiController]
    public class CacGruposGeracaoGraficoEISController : ControllerBase
    {
        /// <summary>
        /// A new module is created with each controller instance, and every action below goes
        /// through this one object.
        /// </summary>
        private CacGruposGeracaoGraficoEISModulo gruposGeracao = new CacGruposGeracaoGraficoEISModulo();


        [AcceptVerbs("GET")]
        [Route("{empresa}")]

        public ActionResult Get(int empresa)
        {
            try
            {
                // The module's result is sent as is with 200; an empty result still gives 200, and
                // only a thrown exception reaches the catch.
                return Ok(gruposGeracao
                    .GetGrupoGeracaoGraficoEIS(empresa));
            }
            catch (Exception ex)
            {
                var retorno = Conexao
                            .GetInstance()
                            .RetornaMensagemUsuario(
                                ex,
                                string.Empty
                                );
                // Read failures answer 404, while the write actions below answer 400 for the same
                // kind of exception.
                return StatusCode(
                    404,
                    retorno
                    );
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirGrupoGeracaoGraficoEIS")]

        public ActionResult Post(
            CacGruposGeracaoGraficoEISModel gruposGeracaoModel)
        {
            try
            {
                // [ApiController] binds the complex model parameter from the request body; no
                // existence check precedes the insert, so a rejected insert surfaces only as an
                // exception, returned as 400.
                gruposGeracao.
                    PostGrupoGeracaoGraficoEIS(gruposGeracaoModel);
                return Ok(
                    "Grupo Geração Gráficos EIS " +
                    "inserido(a) com sucesso!"
                    );
            }
            catch (Exception ex)
            {
                var retorno =
                    Conexao
                    .GetInstance()
                    .RetornaMensagemUsuario(
                        ex,
                        string.Empty
                        );
                return StatusCode(
                    400,
                    retorno
                    );
            }
        }


        [AcceptVerbs("PUT")]
        [Route("AlterarGrupoGeracaoGraficoEIS/{grupoUpdate}")]
        public ActionResult Put(
            CacGruposGeracaoGraficoEISModel response,
            int grupoUpdate)
        {
            // The check pairs the company from the body with the group from the route, e.g. body
            // empresa 1 and /AlterarGrupoGeracaoGraficoEIS/7 checks (1, 7); it sits outside the
            // try, so an exception it throws is not converted into a 400 here.
            if (gruposGeracao.VerificaBanco(response.empresa, grupoUpdate))
            {
                try
                {
                    // The route's group number is passed alongside the body model rather than
                    // taken from it.
                    gruposGeracao.PutGrupoGeracaoGraficoEIS(response, grupoUpdate);
                    return Ok("Grupo Geração Gráficos EIS alterado com sucesso!");
                }
                catch (Exception ex)
                {
                    var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                return StatusCode(400, $"Os valores Empresa {response.empresa} e Grupo {grupoUpdate} não foram encontrados para atualizá-los.");
            }
        }


        [AcceptVerbs("DELETE")]
        [Route("DeletarGrupoGeracaoGraficoEIS/{empresa}/{grupo}")]
        public ActionResult Delete(int empresa, int grupo)
        {
            // Delete checks the pair taken entirely from the route before deleting; a missing pair
            // gives 400, not 404.
            if (gruposGeracao.VerificaBanco(empresa, grupo))
            {
                try
                {
                    gruposGeracao.DeleteGrupoGeracaoGraficoEIS(empresa, grupo);
                    return Ok("Grupo Geração Gráficos EIS excluído(s) com sucesso!");
                }
                catch (Exception ex)
                {
                    var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                return StatusCode(400, $"Os valores Empresa {empresa}, Grupo {grupo} não foram encontrados para excluí-los.");
            }
        }
    }
}
