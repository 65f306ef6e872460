/*
 * Vehicle receipt key: Empresa, Revenda and the Chassi text.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecebimentoVeiculoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
    }
}
