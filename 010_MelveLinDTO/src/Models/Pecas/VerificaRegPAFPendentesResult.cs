/*
 * Carries a bool Result and a Mensagem string from one check.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class VerificaRegPAFPendentesResult
    {
        public bool Result { get; set; }
        public string Mensagem { get; set; }
    }
}
