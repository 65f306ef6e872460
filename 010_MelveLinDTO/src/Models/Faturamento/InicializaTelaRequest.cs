/*
 * Request keyed by Empresa and Revenda, which both default to zero.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InicializaTelaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
