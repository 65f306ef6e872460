/*
 * Drives MontaNota of the URGNOT module with preset RKA, RKD and RKE segment lists to check how
 * lines are grouped into notes. It then checks the bound parameters of the warranty campaign list
 * and the commands of the Kafka retry step. Each case builds a new context and answers by result
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>
    /// The Cores notification file (URGNOT) as MontaNota groups it, the warranty campaign list and the
    /// Kafka retry queue, read through a context that keeps the SQL and answers what each case sets.
    /// </summary>
    public class ScaUrgnotCampanhaKafkaTests
    {
        /// <summary>
        /// RKA and RKE rows share series, transaction, counter and CFOP, so only the note number
        /// and the type tell two rows apart.
        /// </summary>
        private static ScaSegmentoRkaModel Rka(string nota, string tipo) =>
            new ScaSegmentoRkaModel { NumeroNota = nota, SerieNota = "1", TipoTransacao = "V21", Contador = "1", Cfop = "5405", Tipo = tipo };

        private static ScaSegmentoRkeModel Rke(string nota, string tipo) =>
            new ScaSegmentoRkeModel { NumeroNota = nota, SerieNota = "1", TipoTransacao = "V21", Contador = "1", Cfop = "5405", Tipo = tipo };

        private static List<ScaSegmentoRkModel> MontaNota(List<ScaSegmentoRkaModel> rka, List<ScaSegmentoRkdModel> rkd, List<ScaSegmentoRkeModel> rke)
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            contexto.Respostas[typeof(List<ScaSegmentoRkaModel>)] = rka;
            contexto.Respostas[typeof(List<ScaSegmentoRkdModel>)] = rkd;
            contexto.Respostas[typeof(List<ScaSegmentoRkeModel>)] = rke;
            return ContextoGravado.Modulo<ScaArquivoUrgnotModulo>(contexto.Contexto).MontaNota(new ScaArquivoUrgnotRequest());
        }

        [Fact]
        public void A_note_with_parts_and_services_under_one_CFOP_gives_each_row_only_its_own_lines()
        {
            var notas = MontaNota(new List<ScaSegmentoRkaModel> { Rka("100", "P"), Rka("100", "S") },
                new List<ScaSegmentoRkdModel>(), new List<ScaSegmentoRkeModel> { Rke("100", "P"), Rke("100", "S") });

            // There are two RKA rows for note 100, one P and one S, under the same CFOP. Each
            // resulting note must hold exactly one RKE line of its own type, in that order.
            Assert.Equal(new[] { "P", "S" }, notas.Select(n => n.SegmentoRke.Single().Tipo));
        }

        [Fact]
        public void A_first_note_without_detail_lines_leaves_the_total_on_the_first_detail_line_of_the_file()
        {
            var rkd = new ScaSegmentoRkdModel { NumeroNota = "100", SerieNota = "1", TipoTransacao = "V21", Contador = "1" };

            var notas = MontaNota(new List<ScaSegmentoRkaModel> { Rka("100", "S"), Rka("200", "S") },
                new List<ScaSegmentoRkdModel> { rkd }, new List<ScaSegmentoRkeModel> { Rke("200", "S") });

            // Note 100 has an RKD line but no RKE line, while note 200 has one RKE line. The first
            // note must end with no RKE lines, and note 200's first RKE line must carry a
            // TotalItens of "2".
            Assert.Empty(notas[0].SegmentoRke);
            Assert.Equal("2", notas[1].SegmentoRke[0].TotalItens);
        }

        [Fact]
        public void The_warranty_campaign_list_binds_every_parameter_its_SQL_names()
        {
            var contexto = ContextoGravado.Novo();

            new ScaCampanhaGarantiaModulo(contexto.Contexto).ObterListaScaCampanhaGarantia();

            var (_, sql, parametros) = contexto.Comandos.Single();
            var nomes = parametros.GetType().GetProperties().Select(p => p.Name.ToUpperInvariant()).ToList();
            // Every :name in the SQL must appear, case-insensitively, as a property of the
            // parameter object. Properties that the SQL does not use are allowed.
            Assert.Empty(Regex.Matches(sql, @":(\w+)").Select(m => m.Groups[1].Value).Where(n => !nomes.Contains(n.ToUpperInvariant())));
        }

        [Fact]
        public void Held_back_Kafka_rows_move_one_step_when_two_keys_are_in_error()
        {
            var contexto = ContextoGravado.Novo();
            // The List<string> query answers two keys and every int query answers 1. Only one
            // Execute may be recorded, so the rows move once for both keys together, not once per
            // key.
            contexto.Respostas[typeof(List<string>)] = new List<string> { "K1", "K2" };
            contexto.Respostas[typeof(int)] = 1;

            new ScaKafkaModulo(contexto.Contexto).IncrementaScaKafkaTentativa("ORG");

            Assert.Single(contexto.Comandos, c => c.Metodo == "Execute");
        }
    }
}
