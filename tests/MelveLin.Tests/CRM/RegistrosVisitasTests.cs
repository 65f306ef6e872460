/*
 * DesfazerExclusao on a record from the client origin must send nothing and report that no row
 * changed.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// Undoing a deletion found in the visit log.
    /// </summary>
    public class RegistrosVisitasTests
    {
        [Fact]
        public void Undoing_a_client_change_record_runs_no_empty_statement()
        {
            var contexto = ContextoGravado.Novo();

            // Only Origem is set, which leaves no data to update.
            var resposta = ContextoGravado.Modulo<RegistrosVisitasModulo>(contexto.Contexto).DesfazerExclusao(new ListaResultadoConsultaRegistrosVisitas { Origem = "Cliente" });

            // Comandos stays empty: the module sends no statement at all, and its answer text
            // carries the outcome.
            Assert.Empty(contexto.Comandos);
            Assert.Equal("Nenhum registro foi atualizado", resposta);
        }
    }
}
