/*
 * Queries a vehicle by FinOrVin and RetailAccountGsId, both strings, under Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class RennotiaClaraConsultaRegistroVeiculoModel
    {
        public string FinOrVin { get; set; }
        public string RetailAccountGsId { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
