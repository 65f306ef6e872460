/*
 * Outcome of a reservation check: a bool Result plus a Mensagem text.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VerificaReservaResult
    {
        public bool Result { get; set; }
        public string Mensagem { get; set; }
    }
}
