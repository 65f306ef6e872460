/*
 * Vendedor paired with a Ramal that may be null.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornaRamalUsuario
    {
        public int Vendedor { get; set; }
        public int? Ramal { get; set; }
    }
}
