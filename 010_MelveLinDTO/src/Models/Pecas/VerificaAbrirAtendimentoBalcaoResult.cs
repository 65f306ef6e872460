/*
 * Returns the contact, client, client UF and retained ICMS flag, plus whether a pre-sale applies
 * and its number.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class VerificaAbrirAtendimentoBalcaoResult
    {
        public long Contato { get; set; }
        public int Cliente { get; set; }
        public string UfCliente { get; set; }
        public char? CalculaIcmretVendaDe { get; set; }
        public bool EhPreVenda { get; set; }
        public long NroPreVenda { get; set; }
    }
}
