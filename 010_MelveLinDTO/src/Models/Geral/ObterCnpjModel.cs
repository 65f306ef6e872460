/*
 * Wraps a single CNPJ string, with no check on format or length.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ObterCnpjModel
    {
        public string Cnpj { get; set; }
    }
}
