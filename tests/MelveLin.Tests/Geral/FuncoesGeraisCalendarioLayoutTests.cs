/*
 * Checks general helpers in two ways. Modules built on a ContextoGravado get canned answers keyed
 * by result type in Respostas, and the test reads back the SQL they recorded in Sql. The layout
 * classes Util, Registro and Campo are called directly, with no context at all.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Geral.LayoutArquivos;
using MelveLin.Geral.LayoutArquivos.Enums;
using MelveLin.Geral.LayoutArquivos.Utils;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// Holiday minutes, SMS tags, the two-tax code lookup and the file-import layouts.
    /// </summary>
    public class FuncoesGeraisCalendarioLayoutTests
    {
        [Fact]
        public void Only_the_holiday_of_today_loses_the_minutes_still_to_come()
        {
            // Both are declared outside the loop so the assertion can read the values from the
            // last pass.
            DateTime hoje;
            int minutos;
            // The module reads today's date itself, so a run that crosses midnight is repeated.
            do
            {
                // The date is taken before the module runs and compared with DateTime.Today after
                // it. A pass that straddled midnight then runs again, so the expected minutes
                // always belong to a single date.
                hoje = DateTime.Today;
                var contexto = ContextoGravado.Novo();
                // Any calendar query typed as List<GerCalendarioModel> answers with these two
                // rows: yesterday and today, both of type 'F'.
                contexto.Respostas[typeof(List<GerCalendarioModel>)] = new List<GerCalendarioModel>
                {
                    new GerCalendarioModel { DtaCalendario = hoje.AddDays(-1), TipoDaData = 'F' },
                    new GerCalendarioModel { DtaCalendario = hoje, TipoDaData = 'F' },
                };
                var calendario = ContextoGravado.Modulo<GerCalendario>(contexto.Contexto);

                // The span runs from yesterday at 00:00 to today at 14:30.
                minutos = calendario.CalcularNumeroFeriados(1, 1, hoje.AddDays(-1), hoje.AddHours(14.5));
            }
            while (hoje != DateTime.Today);

            // Yesterday counts whole, at 24 × 60 = 1440 minutes. Today counts only up to the end
            // time, at 14.5 × 60 = 870 minutes, so the minutes after 14:30 are dropped.
            Assert.Equal(1440 + 870, minutos);
        }

        [Fact]
        public void The_order_and_contact_filters_of_the_two_tax_code_are_kept_apart()
        {
            var contexto = ContextoGravado.Novo();
            ContextoGravado.Modulo<FuncoesGerais>(contexto.Contexto).RetornaCodTributBitribOS(1, 1, 10, 5, 0, 0, 7);

            // The regex needs whitespace between the order-number condition and "and OPO.CONTATO".
            // The two conditions must come out as separate terms.
            Assert.Matches(@"OPO\.NRO_OS\s+and OPO\.CONTATO", contexto.Sql[0]);
        }

        [Fact]
        public void A_delivery_sms_without_a_delivery_schedule_keeps_its_text()
        {
            var modulo = ContextoGravado.Modulo<FuncoesGerais>(ContextoGravado.Novo().Contexto);

            // No delivery schedule is preset in Respostas, so the text comes back unchanged with
            // its <MODELO> tag.
            Assert.Equal("Seu <MODELO> chegou", modulo.ValidaTipoSmsT(new GeraContatoSmsModel { TipoSms = 'T' }, "Seu <MODELO> chegou"));
        }

        [Fact]
        public void A_client_without_a_current_vehicle_gets_an_empty_model_tag()
        {
            var modulo = ContextoGravado.Modulo<FuncoesGerais>(ContextoGravado.Novo().Contexto);

            // Both tags are replaced by empty text here, which leaves the space before the comma
            // and the doubled space.
            Assert.Equal("Ola , seu  chegou", modulo.ValidaAtendimentoClienteSms(new GeraContatoSmsModel { TipoSms = 'O' }, "Ola <NOME CLIENTE>, seu <MODELO> chegou"));
        }

        [Fact]
        public void Amounts_with_more_than_seven_digits_are_read_exactly()
        {
            bool nulo = true;
            // With 2 decimals the last two digits of "123456789" become the fraction, giving
            // 1234567.89.
            object resultado = Util.ValorCampo(ref nulo, false, false, "123456789", TipoCampo.Float, 2, null);

            // A single-precision float keeps about seven significant digits. Comparing nine digits
            // as decimal shows the value was not carried through one.
            Assert.Equal(1234567.89m, Convert.ToDecimal(resultado));
        }

        [Fact]
        public void A_fixed_line_too_short_for_a_field_marks_that_field_null()
        {
            // Inicio is 1-based: COD covers positions 1 to 3 and DES covers positions 4 to 8.
            var registro = new Registro { Tipo = TipoLayout.Fixo };
            registro.Campos.Add(new Campo { Nome = "COD", Tipo = TipoCampo.String, Inicio = 1, Tamanho = 3 });
            registro.Campos.Add(new Campo { Nome = "DES", Tipo = TipoCampo.String, Inicio = 4, Tamanho = 5 });

            // "ABC12" has five characters. DES would need positions 4 to 8, so it runs past the
            // end of the line.
            registro.SetLinha("ABC12");

            Assert.Equal("ABC", registro.FieldByName("COD").Valor);
            Assert.True(registro.FieldByName("DES").IsNull);
        }

        [Fact]
        public void A_null_field_takes_the_value_of_its_null_mapping()
        {
            var campo = new Campo { IsNull = true };
            // The "NULL" entry is the mapping that a null field looks up.
            campo.DePara.Add(new Referencia("NULL", "X", TipoOrigem.Valor));

            Assert.Equal("X", campo.ValorDePara());
        }

        [Fact]
        public void A_department_list_of_two_keys_gives_both_conditions()
        {
            var modulo = ContextoGravado.Modulo<FuncoesGerais>(ContextoGravado.Novo().Contexto);

            // The list is split on "," into keys and each key on "." into values, paired in order
            // with the ";" columns. Each key's conditions are joined with and, the keys are joined
            // with or, and the whole is wrapped in parentheses.
            Assert.Equal("(GOD.EMPRESA = 1 and GOD.REVENDA = 1 and GOD.DEPARTAMENTO = 5 or GOD.EMPRESA = 1 and GOD.REVENDA = 2 and GOD.DEPARTAMENTO = 6)",
                modulo.SQLChaveCompostaCNPUtils("1.1.5,1.2.6", "GOD.EMPRESA;GOD.REVENDA;GOD.DEPARTAMENTO", ".", ",", ""));
        }

        [Fact]
        public void A_text_item_code_in_a_composite_key_goes_quoted()
        {
            var modulo = ContextoGravado.Modulo<FuncoesGerais>(ContextoGravado.Novo().Contexto);

            // The second flag, S, belongs to the item column, and only that value is quoted. The
            // numeric company goes bare.
            Assert.Equal(" (  ( PIE.EMPRESA = 1 AND PIE.ITEM_ESTOQUE_PUB = 'AB-12' )  ) ",
                modulo.SQLChaveCompostaCNPUtilsV2("1.AB-12", "PIE.EMPRESA;PIE.ITEM_ESTOQUE_PUB", ".", ",", "N;S"));
        }
    }
}
