/*
 * Identifies a vehicle by Chassi under Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class RennotiaClaraInformacaoVeiculoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
    }
}
