/*
 * Identifies a mechanic commission rule by Empresa, Revenda, TipoOs, CategoriaOs, CategoriaServico
 * and Mecanico, all six together.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoOs { get; set; }
        public int CategoriaOs { get; set; }
        public int CategoriaServico { get; set; }
        public int Mecanico { get; set; }
    }
}
