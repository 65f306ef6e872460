/*
 * Key of a campaign warranty nature: Empresa, Revenda and Natureza integers.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaNaturezaCampanhaGarantiaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Natureza { get; set; }
    }
}
