/*
 * Part subgroup of a company with its code, description and status text.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecSubGrupoModel
    {
        public string SubGrupo { get; set; }
        public int Empresa { get; set; }
        public string Descricao { get; set; }
        public string Status { get; set; }
    }
}
