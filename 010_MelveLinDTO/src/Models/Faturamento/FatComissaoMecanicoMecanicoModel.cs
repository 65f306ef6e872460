/*
 * Pairs a Mecanico code, held as a string, with a name.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoMecanicoModel
    {
        public string Mecanico { get; set; }
        public string Nome { get; set; }
    }
}
