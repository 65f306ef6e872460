/*
 * Holds colour and years as strings, whereas other models store years as int.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FichaSeguimentoAuxiliar
    {
        public string Cor { get; set; }
        public string AnoFabricacao { get; set; }
        public string AnoModelo { get; set; }
    }
}
