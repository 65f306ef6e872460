/*
 * Four numbers with no validation attributes, so any value is accepted, including zero or a
 * negative.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class IncluirVendedorRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Vendedor { get; set; }
    }
}
