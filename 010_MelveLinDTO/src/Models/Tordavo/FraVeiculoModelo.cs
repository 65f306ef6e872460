/*
 * Wraps one Modelo string, also carried by FraDadosVeiculoModel with other fields.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraVeiculoModelo
    {
        public string Modelo { get; set; }
    }
}
