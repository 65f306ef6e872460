/*
 * Checks that RennotiaCigModulo validates a CIG record's required fields before running any query.
 * AlterarCIG and InserirCIG each throw BeltaroParametrosRequestInvalidos whose message lists every
 * missing field at once. Completo gives a fully filled record, from which a test clears only the
 * fields it wants to check.
 */
using System;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The RENNOTIA CIG record's required fields, checked before any SQL on update and insert.</summary>
    public class RennotiaCigTests
    {
        private static RennotiaCigModel Completo() => new RennotiaCigModel
        {
            NumeroCig = 10, CodUtilizacao = "1", CodAreaAtuacao = 'U', NomeDecisor = "JOAO", DddTelefone = 11,
            Telefone = 999990000, GrupoManutencao = "A", CodRecurso1 = "7"
        };

        [Fact]
        public void Update_lists_every_missing_field_zero_phone_counting_as_missing()
        {
            // Only these three fields are set, yet the message lists all eight, so the empty name
            // and the zero DDD and phone count as missing just like the null fields.
            var registro = new RennotiaCigModel { NomeDecisor = "", DddTelefone = 0, Telefone = 0 };

            var erro = Assert.Throws<BeltaroParametrosRequestInvalidos>(() => new RennotiaCigModulo().AlterarCIG(registro));

            var nl = Environment.NewLine;
            // Every field name is followed by a space before the newline, and the fields appear in
            // a fixed order; the comparison is exact.
            Assert.Equal("Informações Obrigatórias: " + nl + "Número do CIG " + nl + "Utilização Principal " + nl + "Área de Atuação " + nl
                + "Nome do Decisor " + nl + "DDD do Telefone " + nl + "Número do Telefone " + nl + "Grupo Manutenção " + nl
                + "Recurso Financeiro 1 " + nl, erro.Message);
            Assert.Equal(412, erro.GetStatusCode());
        }

        [Fact]
        public void Insert_does_not_ask_for_the_CIG_number_it_assigns_itself()
        {
            var registro = Completo();
            // Both NumeroCig and CodRecurso1 are cleared, yet only Recurso Financeiro 1 is
            // reported, so insert skips the CIG number.
            registro.NumeroCig = null;
            registro.CodRecurso1 = null;

            var erro = Assert.Throws<BeltaroParametrosRequestInvalidos>(() => new RennotiaCigModulo().InserirCIG(registro));

            Assert.Equal("Informações Obrigatórias: " + Environment.NewLine + "Recurso Financeiro 1 " + Environment.NewLine, erro.Message);
        }
    }
}
