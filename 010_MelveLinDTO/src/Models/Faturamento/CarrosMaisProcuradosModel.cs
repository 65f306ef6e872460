/*
 * Pairs a vehicle family name with a quantity.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CarrosMaisProcuradosModel
    {
        public string Familia { get; set; }
        public int Quantidade { get; set; }
    }
}
