/*
 * Produces the SR immediate-service report in three variants: a main PDF, a pending-parts PDF and
 * a combined object of reports, all from one SRAtendimentoImediatoFiltros body. Each action builds
 * a ToySRAtendimentoImediatoModulo from the filters, then asks ToyDataSemanaModulo for a period of
 * weeks for the filters' empresa and revenda, and hands that period to the module's generator. The
 * period must be computed first, because an error in it stops the request with a 400 warning
 * before any report is built. An empty result also becomes a 400 warning, and any exception
 * becomes a 400 built by RetornaMensagemUsuario.
 */
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToySRAtendimentoImediatoModel;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Controller responsável pelas ações do relatório SR Atendimento Imediato
    /// </summary>
    [ApiController]
    [Route("Fabrica/Selrozo/Relatorios/ToySRAtendimentoImediato")]
    public class ToySRAtendimentoImediatoController : ControllerBase
    {
        /// <summary>
        /// Método responsável por retornar o pdf de acordo com os filtros
        /// </summary>
        /// <param name="Filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioSRAtendimentoImediato")]
        public ActionResult ObterRelatorioSRAtendimentoImediato(SRAtendimentoImediatoFiltros Filtros)
        {
            try
            {
                // The controller holds no fields; the report module is constructed here with the
                // filters, so each request gets its own module bound to its own filters.
                var modelo = new ToySRAtendimentoImediatoModulo(Filtros);
                var ToyDataSemanaModulo = new ToyDataSemanaModulo();
                // All three actions pass the same 24 and true, so for a given empresa and revenda
                // the three variants cover the same period.
                var periodo = ToyDataSemanaModulo.RetornaPeriodoSemanas
                    (Filtros.empresa, Filtros.revenda, 24, true);
                // The period carries its own error flag and message; when the flag is set, msgErro
                // is returned as a warning and the report module is never asked to generate.
                if (periodo.temErro)
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodo.msgErro));

                // Generation receives the period computed above, and a null result means no data
                // was found.
                var result = modelo.GeraRelatorioPdf(periodo);

                // No data is answered with a 400 warning, not an empty 200.
                if (result == null)
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não gerou o relatório, nenhum dado encontrado."));

                // The download name is fixed for every filter combination.
                return File(result, "application/pdf", "SRAtendimentoImediato.pdf");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por retornar o pdf de peças pendentes de acordo com os filtros
        /// </summary>
        /// <param name="Filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioSRAtendimentoImediatoPecasPendentes")]
        public ActionResult ObterRelatorioSRAtendimentoImediatoPecasPendentes(SRAtendimentoImediatoFiltros Filtros)
        {
            try
            {
                // Local constant holding the download name used by the File response below.
                const string NOME_ARQUIVO = "SRAtendimentoImediatoPecasPendentes.pdf";

                var modelo = new ToySRAtendimentoImediatoModulo(Filtros);

                var ToyDataSemanaModulo = new ToyDataSemanaModulo();

                var periodo = ToyDataSemanaModulo.RetornaPeriodoSemanas(Filtros.empresa, Filtros.revenda, 24, true);
                if (periodo.temErro)
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodo.msgErro));

                // The pending-parts variant of the generator, fed the same period; null again
                // signals no data.
                var result = modelo.GeraRelatorioPecasPendentesPDF(periodo);

                if (result == null)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não gerou o relatório, nenhum dado encontrado."));
                }

                return File(result, "application/pdf", NOME_ARQUIVO);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por retornar os relatórios de acordo com os filtros
        /// </summary>
        /// <param name="Filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioSRAtendimentoImediatoRelatorioPecasPendentes")]
        public ActionResult<SRAtendimentoRelatorios> ObterRelatorioSRAtendimentoImediatoRelatorioPecasPendentes(SRAtendimentoImediatoFiltros Filtros)
        {
            try
            {
                var modelo = new ToySRAtendimentoImediatoModulo(Filtros);
                var ToyDataSemanaModulo = new ToyDataSemanaModulo();
                var periodo = ToyDataSemanaModulo.RetornaPeriodoSemanas
                                        (Filtros.empresa, Filtros.revenda, 24, true);

                if (periodo.temErro)
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodo.msgErro));

                var result = modelo.GeraRelatorios(periodo);

                // Emptiness is judged by Relatorio alone; the result's other members are not
                // inspected before the whole object is returned.
                if (result.Relatorio == null)
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não gerou o relatório, nenhum dado encontrado."));

                // The whole SRAtendimentoRelatorios object, including Relatorio, is serialized as
                // the 200 body rather than streamed as a file.
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

    }
}
