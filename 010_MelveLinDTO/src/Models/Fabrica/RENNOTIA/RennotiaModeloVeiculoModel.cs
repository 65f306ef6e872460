/*
 * Records a vehicle model identifier imported for a company and dealer, with the import date and
 * time.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaModeloVeiculoModel
    {
        public string IdModeloVeiculo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataImportacao { get; set; }
    }
}
