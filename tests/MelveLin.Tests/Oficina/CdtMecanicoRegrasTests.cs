/*
 * Checks the mechanic time rules on ManutencaoCdtMecanicoModulo and OfiMecanicoModulo through
 * their public methods, with no database. A rule that blocks an entry throws BeltaroException; the
 * tests compare its message and status, and check that the allowed cases return without throwing.
 */
using System;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Mechanic time (CDT) rules: clock time as centesimal hours, the expired and closed service
    /// order checks that block a CDT entry, and the mechanic agenda shift that needs a time.
    /// </summary>
    public class CdtMecanicoRegrasTests
    {
        [Fact]
        public void Centesimal_hour_turns_minutes_into_a_two_place_fraction_and_drops_seconds()
        {
            var modulo = new ManutencaoCdtMecanicoModulo();

            // The minutes become a fraction of the hour: 2:45 gives 2 + 45/60 = 2.75.
            Assert.Equal(2.75, modulo.HoraCentesimal(new TimeSpan(2, 45, 0)));
            // 1:20 gives 1.333..., which is cut to two places, 1.33.
            Assert.Equal(1.33, modulo.HoraCentesimal(new TimeSpan(1, 20, 0)));
            // The 59 seconds are dropped before the fraction is taken, so the result is 0.5 and
            // not 0.52.
            Assert.Equal(0.5, modulo.HoraCentesimal(new TimeSpan(0, 30, 59)));
        }

        [Fact]
        public void Expired_order_blocks_the_entry_unless_someone_authorised_it_and_PMS_counts_only_for_Scania()
        {
            var modulo = new ManutencaoCdtMecanicoModulo();
            // Taken from Now, so this due date has always passed by the time the check runs.
            var ontem = DateTime.Now.AddDays(-1);

            var vencida = new DadosOsCdtMecanicoModel { VencimentoOsE = ontem, AutorizanteOsE = "" };
            // For service type "E" only VencimentoOsE and AutorizanteOsE are read, and an empty
            // authoriser counts as no authorisation.
            var erro = Assert.Throws<BeltaroException>(() => modulo.ValidaLctoOsVencida(vencida, "E", "VW"));
            Assert.StartsWith("A ordem de serviço está vencida.", erro.Message);

            // Authorised, or not yet due, or due on another service type: no block.
            modulo.ValidaLctoOsVencida(new DadosOsCdtMecanicoModel { VencimentoOsE = ontem, AutorizanteOsE = "GERENTE" }, "E", "VW");
            modulo.ValidaLctoOsVencida(new DadosOsCdtMecanicoModel { VencimentoOsE = DateTime.Now.AddDays(1), AutorizanteOsE = "" }, "E", "VW");
            modulo.ValidaLctoOsVencida(vencida, "I", "VW");

            var pms = new DadosOsCdtMecanicoModel { VencimentoOsPms = ontem, AutorizanteOsPms = "" };
            // The PMS due date blocks the entry only when the service type is "C" and the brand is
            // "SCANIA".
            Assert.Throws<BeltaroException>(() => modulo.ValidaLctoOsVencida(pms, "C", "SCANIA"));
            modulo.ValidaLctoOsVencida(pms, "C", "VW");
        }

        [Fact]
        public void Closed_service_type_blocks_the_entry_from_state_8_and_Scania_PMS_from_state_7()
        {
            var modulo = new ManutencaoCdtMecanicoModulo();
            const string mensagem = "Tipo de serviço já encerrado ou O.S. fechada para lançamento.";

            // The warranty state "G" blocks from 8; state 7 on the next line still lets the entry
            // through.
            Assert.Equal(mensagem, Assert.Throws<BeltaroException>(() => modulo.ValidaTipoServico(new DadosOsCdtMecanicoModel { ServicoGarantia = 8 }, "G", "VW")).Message);
            modulo.ValidaTipoServico(new DadosOsCdtMecanicoModel { ServicoGarantia = 7 }, "G", "VW");
            // The closed state of another type does not matter.
            modulo.ValidaTipoServico(new DadosOsCdtMecanicoModel { ServicoExterno = 9 }, "I", "VW");

            var pms = new DadosOsCdtMecanicoModel { ServicoPmsScania = 7 };
            // For Scania PMS the block starts one state earlier, at 7, while the same model under
            // VW passes.
            Assert.Equal(mensagem, Assert.Throws<BeltaroException>(() => modulo.ValidaTipoServico(pms, "C", "SCANIA")).Message);
            modulo.ValidaTipoServico(pms, "C", "VW");
        }

        [Fact]
        public void Moving_a_mechanic_agenda_needs_a_positive_number_of_minutes()
        {
            var erro = Assert.Throws<BeltaroException>(() => new OfiMecanicoModulo().AjustarHorarioMecanico(new AnteciparAtrasar { Minutos = 0 }, "+"));

            Assert.Equal("Informe um tempo válido para continuar.", erro.Message);
            // The message comes with status 412.
            Assert.Equal(412, erro.GetStatusCode());
        }
    }
}
