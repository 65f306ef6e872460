/*
 * Debt summary for a vehicle: a list of Boletos, bank codes, an existemDebitos flag and one amount
 * for each debt category.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesDebitos
    {
        public IList<Boletos>? boletos { get; set; }

        public IList<string>? codigosBancos { get; set; }

        public bool? existemDebitos { get; set; }

        /// <summary>
        /// Each amount is a nullable float and stays null when that category is not reported.
        /// </summary>
        public float? valorDebitoDpvat { get; set; }

        public float? valorDebitoIpva { get; set; }

        public float? valorDebitoLicenciamento { get; set; }

        public float? valorDebitoMultas { get; set; }

        public float? valorTaxasEDebitosDiversos { get; set; }
    }
}
