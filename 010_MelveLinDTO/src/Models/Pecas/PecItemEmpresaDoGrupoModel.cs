/*
 * Groups a one-character EmpresaDoGrupo flag with a UF string and an integer Categoria.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEmpresaDoGrupoModel
    {
        public char EmpresaDoGrupo { get; set; }
        public string UF { get; set; }
        public int Categoria { get; set; }
    }   
}
