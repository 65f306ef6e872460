/*
 * Holds a vehicle, its situation text and a contact number.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VerificaFrenteCaixaModel
    {
        public string Veiculo { get; set; }
        public string Situacao { get; set; }
        public int Contato { get; set; }
    }
}
