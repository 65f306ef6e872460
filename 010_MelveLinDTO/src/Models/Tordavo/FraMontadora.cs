/*
 * Wraps one Montadora string, the same field FraDadosVeiculoModel carries among others.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraMontadora
    {
        public string Montadora { get; set; }
    }
}
