/*
 * Adds a client's bank account details to its identifying base: bank and agency numbers and names,
 * check digits, account type, city, deposit flag and third-party holder data.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteBancoModel : FatClienteBancoBaseModel
    {
        public string OutroTitular { get; set; }
        public char? Terceiro { get; set; }
        public char ContaDeposito { get; set; }
        public string Cidade { get; set; }
        public string DesAgencia { get; set; }
        public string DesBanco { get; set; }
        /// <summary>
        /// Check digits are strings and so can hold non-numeric characters, unlike the int agency
        /// and bank numbers.
        /// </summary>
        public string DigitoAgencia { get; set; }
        public string DigitoConta { get; set; }
        public string Especial { get; set; }
        public int NroAgencia { get; set; }
        public int NroBanco { get; set; }
        public string TipoConta { get; set; }
    }
}
