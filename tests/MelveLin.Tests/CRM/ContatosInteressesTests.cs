/*
 * MontaConsultaContatosInteresses builds the search SQL and also fills a missing period end on the
 * parameters it is given, which the test reads back afterwards.
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The contacts-and-interests search: a period given by its start date alone binds its day's end.
    /// </summary>
    public class ContatosInteressesTests
    {
        [Fact]
        public void A_contact_period_with_only_a_start_date_binds_the_next_day_as_its_end()
        {
            var parametros = new ParametrosConsultaContatosInteressesModel { DataContatoIni = new DateTime(2024, 5, 10), DataProvidenciaIni = new DateTime(2024, 5, 10) };

            var sql = ContextoGravado.Modulo<ContatosInteressesModulo>(ContextoGravado.Novo().Contexto).MontaConsultaContatosInteresses(parametros).ToString();

            Assert.Contains("DTA_CONTATO between :DataContatoIni AND :DataContatoFim", sql);
            Assert.Contains("DTA_PROVIDENCIA between :DataProvidenciaIni and :DataProvidenciaFim", sql);
            // A start of 10 May gives an end of 11 May at midnight, so the between covers every
            // moment of the 10th; the DataProvidencia period follows the same rule.
            Assert.Equal(new DateTime(2024, 5, 11), parametros.DataContatoFim);
            Assert.Equal(new DateTime(2024, 5, 11), parametros.DataProvidenciaFim);
        }
    }
}
