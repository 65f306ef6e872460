/*
 * Identifies a service category within a company. Chave is computed on every read as
 * "Empresa.Categoria", so Empresa 3 with Categoria 12 gives "3.12".
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GerPosicaoVendasCategoriaServicoModel
    {
        public int Categoria { get; set; }
        public string Descricao { get; set; }
        public int Empresa { get; set; }
        public string Chave { get { return $"{Empresa}.{Categoria}"; } }
    }
}
