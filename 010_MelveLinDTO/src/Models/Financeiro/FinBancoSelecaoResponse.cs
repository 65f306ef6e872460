/*
 * One bank row for a selection list; its codes are strings, so leading zeros survive.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinBancoSelecaoResponse
    {
        public string Agencia { get; set; }
        public string Banco { get; set; }
        public string Carteira { get; set; }
        public string Conta { get; set; }
        public string DesAgencia { get; set; }
        public string DesBanco { get; set; }
        public string DigitoAgencia { get; set; }
        public string DigitoBanco { get; set; }
        public int Empresa { get; set; }
        /// <summary>
        /// NroBanco is an integer, separate from the Banco string, and nothing here ties the two
        /// together.
        /// </summary>
        public int NroBanco { get; set; }
        public int Revenda { get; set; }
    }
}
