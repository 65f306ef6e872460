/*
 * Records a product or service identifier imported for a company and dealer, with the import date
 * and time.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaProdServicosModel
    {
        public string IdProdServicos { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataImportacao { get; set; }
    }
}
