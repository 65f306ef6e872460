/*
 * The tests call the commission note's static validators directly, with no context.
 * ValidationParameter is checked one field at a time: each row zeroes a single field while the
 * others hold valid values, and expects status 412 with that field's message. A second test shows
 * that null fields are skipped and that the field order, not the number of zeros, picks the
 * message. ValidaChave is checked for menu 81000 against the print flag and the note number.
 */
using MelveLin.DTO.Models.Veiculo.Transacoes.Saidas;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo.Transacoes.Saidas;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Input checks of the F&amp;I commission note (NotaComissaoFIModulo): fields sent as zero are
    /// rejected with 412 in a fixed order, absent (null) ones are skipped; menu 81000 needs the
    /// note number unless the note is being printed.
    /// </summary>
    public class NotaComissaoFIValidacaoTests
    {
        /// <summary>
        /// Each row names the field sent as zero and the exact message expected for it.
        /// </summary>
        [Theory]
        [InlineData("Empresa", "Nenhuma empresa informada!")]
        [InlineData("Revenda", "Nenhuma revenda informada!")]
        [InlineData("NumeroNotaFiscal", "Nenhum número nota fiscal informado!")]
        [InlineData("Cliente", "Nenhum cliente informado!")]
        [InlineData("NfReferencialNota", "Nenhum número da nota fiscal referencial informada")]
        [InlineData("NfReferencialContador", "Nenhuma nota fiscal referencial contador informada!")]
        public void A_field_sent_as_zero_is_rejected_with_its_own_message(string campo, string mensagem)
        {
            // Every field filled with a valid value except the one under test, sent as zero.
            var filtro = new ValidationParameterRequestModel
            {
                Empresa = campo == "Empresa" ? 0 : 1,
                Revenda = campo == "Revenda" ? 0 : 2,
                NumeroNotaFiscal = campo == "NumeroNotaFiscal" ? 0 : 1234,
                Cliente = campo == "Cliente" ? 0 : 55,
                NfReferencialNota = campo == "NfReferencialNota" ? 0 : 987,
                NfReferencialContador = campo == "NfReferencialContador" ? 0 : 3
            };

            // ValidationParameter is static and reports the problem by throwing BeltaroException,
            // whose status code is read through GetStatusCode.
            var erro = Assert.Throws<BeltaroException>(() => NotaComissaoFIModulo.ValidationParameter(filtro));

            Assert.Equal(412, erro.GetStatusCode());
            Assert.Equal(mensagem, erro.Message);
        }

        [Fact]
        public void Absent_fields_are_skipped_and_the_first_zero_in_order_wins()
        {
            // Neither an all-null request nor one with only non-zero values may throw.
            NotaComissaoFIModulo.ValidationParameter(new ValidationParameterRequestModel());
            NotaComissaoFIModulo.ValidationParameter(new ValidationParameterRequestModel { Empresa = 1, Revenda = 1, NumeroNotaFiscal = 10, Cliente = 7 });

            // Cliente, Revenda and NfReferencialContador are all zero, yet the revenda message
            // must come first, because Revenda is checked before the other two and the null
            // Empresa is skipped.
            var erro = Assert.Throws<BeltaroException>(() => NotaComissaoFIModulo.ValidationParameter(
                new ValidationParameterRequestModel { Cliente = 0, Revenda = 0, NfReferencialContador = 0 }));
            Assert.Equal("Nenhuma revenda informada!", erro.Message);
        }

        [Fact]
        public void Menu_81000_needs_the_note_number_unless_the_note_is_printed()
        {
            // Menu 81000 with no print and no note number must fail with 412 and a message
            // carrying error 2236.
            var erro = Assert.Throws<BeltaroException>(() => NotaComissaoFIModulo.ValidaChave(
                new ValidaChaveRequestModel { MenuChamado = 81000, ImprimeNota = false, NumeroNotaFiscal = null }));
            Assert.Equal(412, erro.GetStatusCode());
            Assert.Contains("[Erro 2236]", erro.Message);

            // Printing, another menu, or a number given: no error.
            NotaComissaoFIModulo.ValidaChave(new ValidaChaveRequestModel { MenuChamado = 81000, ImprimeNota = true, NumeroNotaFiscal = null });
            // Any menu other than 81000, here 81001, skips the note-number requirement.
            NotaComissaoFIModulo.ValidaChave(new ValidaChaveRequestModel { MenuChamado = 81001, ImprimeNota = false, NumeroNotaFiscal = null });
            // A note number given on 81000 satisfies the check.
            NotaComissaoFIModulo.ValidaChave(new ValidaChaveRequestModel { MenuChamado = 81000, ImprimeNota = false, NumeroNotaFiscal = 4521 });
        }
    }
}
