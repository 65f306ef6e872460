/*
 * Plate validation input: company, dealership, user and plate, with optional client and evaluation
 * numbers.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ValidaPlacaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Cliente { get; set; }
        public int Usuario { get; set; }
        public string Placa { get; set; }
        public int? Avaliacao { get; set; }
    }
}
