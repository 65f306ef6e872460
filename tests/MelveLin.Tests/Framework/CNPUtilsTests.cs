/*
 * Tests the static CNPUtils helpers: writing SQL for Oracle or SQL Server, rounding and comparing
 * numbers, cutting strings, checking and masking CPF and CNPJ numbers, and splitting phone
 * numbers. Engine-dependent cases run once per engine name. Rejected input raises
 * BeltaroException, with status 412 for a bad date range.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class CNPUtilsTests
    {
        [Theory]
        [InlineData("ORACLE", "TO_DATE('05/03/2024', 'DD/MM/YYYY')")]
        [InlineData("SQLSERVER", "CONVERT(DATETIME, '20240305', 112)")]
        public void DataPSql_writes_the_date_literal_of_the_database(string banco, string esperado)
        {
            // The 14:30 time is dropped: Oracle gets a dd/MM/yyyy TO_DATE and SQL Server gets
            // yyyyMMdd with style 112.
            Assert.Equal(esperado, CNPUtils.DataPSql(new DateTime(2024, 3, 5, 14, 30, 0), banco));
        }

        [Theory]
        [InlineData("ORACLE", "TO_DATE('05/03/2024 14:30:15', 'DD/MM/YYYY HH24:MI:SS')")]
        [InlineData("SQLSERVER", "CONVERT(DATETIME, '2024-03-05 14:30:15', 120)")]
        public void DataHoraPSql_writes_date_and_time_and_null_for_no_date(string banco, string esperado)
        {
            Assert.Equal(esperado, CNPUtils.DataHoraPSql(new DateTime(2024, 3, 5, 14, 30, 15), banco));
            // A null date writes the NULL keyword for both engines.
            Assert.Equal("NULL", CNPUtils.DataHoraPSql((DateTime?)null, banco));
        }

        [Theory]
        [InlineData(2.345, -2, 2.35)]
        [InlineData(-2.345, -2, -2.35)]
        [InlineData(1234.0, 2, 1200.0)]
        [InlineData(10.0 / 3, -2, 3.33)]
        public void RoundToCNP_rounds_halves_away_from_zero(double valor, int digito, double esperado)
        {
            // A negative digit count rounds to decimal places and a positive one to powers of ten:
            // -2 turns 2.345 into 2.35, and 2 turns 1234 into 1200. Halves go away from zero, so
            // -2.345 gives -2.35. Doubles are compared to 10 places.
            Assert.Equal(esperado, CNPUtils.RoundToCNP(valor, digito), 10);
            Assert.Equal((decimal)esperado, CNPUtils.RoundToCNPDecimal((decimal)valor, digito));
        }

        [Theory]
        [InlineData(1.0, 1.0005, 0.001, 0)]
        [InlineData(1.0, 1.01, 0.001, -1)]
        [InlineData(2.0, 1.0, 0.0, 1)]
        public void CompareValue_uses_the_tolerance(double a, double b, double epsilon, int esperado)
        {
            // Values within epsilon compare as 0: 1.0 and 1.0005 differ by 0.0005, which is under
            // 0.001. Otherwise the sign shows which value is larger.
            Assert.Equal(esperado, CNPUtils.CompareValue(a, b, epsilon));
        }

        [Theory]
        [InlineData("ABCDEF", 2, 3, "BCD")]
        [InlineData("ABCDEF", 5, 10, "EF")]
        [InlineData("ABC", 4, 1, "")]
        [InlineData("", 1, 5, "")]
        public void Copy_is_one_based_like_delphi(string texto, int inicio, int tamanho, string esperado)
        {
            // The start is 1-based, and a length past the end is cut short: from 5 in ABCDEF gives
            // EF. A start beyond the text, or an empty text, gives an empty string.
            Assert.Equal(esperado, CNPUtils.Copy(texto, inicio, tamanho));
        }

        [Theory]
        [InlineData("1.2,1.3,2.1", 2, "((EMPRESA = 1 and REVENDA in (2,3)) or (EMPRESA = 2 and REVENDA in (1)))")]
        [InlineData("1.2,1.3,2.1", 1, "(EMPRESA in (1,2))")]
        [InlineData("", 2, "(1 = 1)")]
        public void SQLEmpresaRevendaCNPUtils_builds_the_company_dealer_filter(string lista, int opcao, string esperado)
        {
            // The list holds company.dealer pairs separated by commas. Option 2 groups the dealers
            // under each company, option 1 filters by company only, and an empty list gives (1 =
            // 1).
            Assert.Equal(esperado, CNPUtils.SQLEmpresaRevendaCNPUtils(lista, "EMPRESA", "REVENDA", opcao));
        }

        [Fact]
        public void GetSqlInClauseEmpresaRevenda_takes_the_values_as_parameters()
        {
            var resultado = CNPUtils.GetSqlInClauseEmpresaRevenda("1.2,1.3", "E", "R", new { Cliente = 7 });
            var parametros = (IDictionary<string, object>)resultado.Parameter;

            // Each value becomes a parameter: company 1 is pEmpRev0_E0 and its second dealer 3 is
            // pEmpRev0_E0R1. The extra object's property Cliente is merged into the same parameter
            // set.
            Assert.Equal("((E = :pEmpRev0_E0 and R in (:pEmpRev0_E0R0,:pEmpRev0_E0R1)))", resultado.Command);
            Assert.Equal(7, parametros["Cliente"]);
            Assert.Equal(1, parametros["pEmpRev0_E0"]);
            Assert.Equal(3, parametros["pEmpRev0_E0R1"]);
        }

        [Theory]
        [InlineData("1,2, 3", "1,2,3")]
        [InlineData("", "")]
        public void SQLHigenizaInParametroInt_keeps_integers(string valores, string esperado)
        {
            // Spaces are removed, the integers are rejoined with commas, and an empty list stays
            // empty.
            Assert.Equal(esperado, CNPUtils.SQLHigenizaInParametroInt(valores, "Teste"));
        }

        [Theory]
        [InlineData("1,2 or 1=1")]
        [InlineData("1,'a'")]
        public void SQLHigenizaInParametroInt_refuses_other_text(string valores)
        {
            // Anything other than comma-separated integers, such as an added clause or a quoted
            // item, throws instead of being returned.
            Assert.Throws<BeltaroException>(() => CNPUtils.SQLHigenizaInParametroInt(valores, "Teste"));
        }

        [Theory]
        [InlineData("1,2,3", 2, "(X in (1,2) or X in (3))")]
        [InlineData("1, ,2", 995, "(X in (1,2))")]
        public void AjustaInSelect_splits_long_lists(string valores, int limite, string esperado)
        {
            // Items are grouped by the limit and the groups joined with or, so a limit of 2 over
            // 1,2,3 gives two in lists. Blank items are dropped.
            Assert.Equal(esperado, "X".AjustaInSelect(valores, "in", limite, true));
        }

        [Theory]
        [InlineData("1.A,2.B", "C1;C2", ".", ",", "N;S", "((C1 = 1 and C2 = 'A') or (C1 = 2 and C2 = 'B'))")]
        [InlineData("", "C1;C2", ".", ",", "", "(1 = 0)")]
        public void SQLChaveCompostaCNPUtils_matches_composite_keys(string sel, string campos, string sepCampo, string sepRegistro, string tipos, string esperado)
        {
            // Records split on the record separator and fields split on the field separator. The
            // types list decides quoting: N writes 1 bare, S writes 'A' quoted. An empty selection
            // gives (1 = 0), which matches no row.
            Assert.Equal(esperado, CNPUtils.SQLChaveCompostaCNPUtils(sel, campos, sepCampo, sepRegistro, tipos));
        }

        [Theory]
        [InlineData("a,b", "'a','b'")]
        [InlineData("o'k", "'o''k'")]
        public void RetornaFiltroStringParaIn_quotes_each_item(string valores, string esperado)
        {
            Assert.Equal(esperado, CNPUtils.RetornaFiltroStringParaIn(valores, ','));
        }

        [Theory]
        [InlineData("1,2,", "1,2")]
        [InlineData("VALUES (1, ", "VALUES (1")]
        public void FiltroVirgula_drops_the_last_comma(string texto, string esperado)
        {
            Assert.Equal(esperado, CNPUtils.FiltroVirgula(texto));
        }

        [Theory]
        [InlineData("529.982.247-25", true)]
        [InlineData("52998224724", false)]
        [InlineData("11111111111", false)]
        public void CPFValido_checks_the_digits(string cpf, bool esperado)
        {
            // The masked and the bare forms are both read. All-equal digits fail even though their
            // check digit sums work out.
            Assert.Equal(esperado, CNPUtils.CPFValido(cpf));
        }

        [Theory]
        [InlineData("11.222.333/0001-81", true)]
        [InlineData("11222333000180", false)]
        [InlineData("00000000000000", false)]
        public void CGCValido_checks_the_digits(string cnpj, bool esperado)
        {
            Assert.Equal(esperado, CNPUtils.CGCValido(cnpj));
        }

        [Theory]
        [InlineData("52998224725", "529.982.247-25")]
        [InlineData("1", "000.000.000-01")]
        public void FormataCPF_masks_the_number(string cpf, string esperado)
        {
            // A short number is left-padded with zeros to 11 digits before masking, so 1 becomes
            // 000.000.000-01.
            Assert.Equal(esperado, CNPUtils.FormataCPF(cpf));
        }

        [Fact]
        public void FormataCNPJ_masks_the_number()
        {
            Assert.Equal("11.222.333/0001-81", CNPUtils.FormataCNPJ("11222333000181"));
        }

        [Theory]
        [InlineData("ORACLE", true, "A || B")]
        [InlineData("SQLSERVER", false, "A + B")]
        public void SQLConcatCampos_uses_the_database_operator(string banco, bool isOracle, string esperado)
        {
            Assert.Equal(esperado, CNPUtils.SQLConcatCampos(banco, "A", "B"));
            Assert.Equal(esperado, CNPUtils.SQLConcatCampos(isOracle, "A", "B"));
        }

        [Theory]
        [InlineData(2024, 5, 2023, 12, 5)]
        [InlineData(2024, 1, 2024, 1, 0)]
        public void AjustaMesAno_difference_counts_months(int ano1, int mes1, int ano2, int mes2, int esperado)
        {
            // Subtracting two AjustaMesAno values counts the months between them: December 2023 to
            // May 2024 is 5.
            Assert.Equal(esperado, CNPUtils.AjustaMesAno(new DateTime(ano1, mes1, 1)) - CNPUtils.AjustaMesAno(new DateTime(ano2, mes2, 1)));
        }

        [Fact]
        public void ValidarIntervaloDatas_refuses_an_end_before_the_start()
        {
            CNPUtils.ValidarIntervaloDatas(new DateTime(2024, 1, 1), new DateTime(2024, 1, 2));
            // An end one day before the start throws with status 412.
            var erro = Assert.Throws<BeltaroException>(() => CNPUtils.ValidarIntervaloDatas(new DateTime(2024, 1, 2), new DateTime(2024, 1, 1)));
            Assert.Equal(412, erro.GetStatusCode());
        }

        [Theory]
        [InlineData("1198765432", 11, 98765432)]
        [InlineData("011987654321", 11, 987654321)]
        [InlineData("98765432", null, 98765432)]
        public void SeparaTelefone_splits_area_code(string telefone, int? dddEsperado, int? numeroEsperado)
        {
            int? ddd = null, numero = null;
            // A leading 0 is dropped, then the first two digits become the area code, so
            // 011987654321 gives 11 and 987654321. An 8-digit number has no area code, so ddd
            // stays null.
            CNPUtils.SeparaTelefone(telefone, ref ddd, ref numero);
            Assert.Equal(dddEsperado, ddd);
            Assert.Equal(numeroEsperado, numero);
        }

        [Fact]
        public void CalculaPercentuais_adds_up_to_100()
        {
            // The rounding remainder falls on the last item, so the sum stays 100: three equal
            // parts give 33.33, 33.33 and 33.34.
            var percentuais = CNPUtils.CalculaPercentuais(new List<double> { 1, 1, 1 }, 2);
            Assert.Equal(new List<double> { 33.33, 33.33, 33.34 }, percentuais);
        }
    }
}
