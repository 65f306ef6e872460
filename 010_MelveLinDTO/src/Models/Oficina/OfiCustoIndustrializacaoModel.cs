/*
 * Holds only a company code with a lowercase name.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCustoIndustrializacaoModel
    {
        public int empresa { get; set; }
    }
}
