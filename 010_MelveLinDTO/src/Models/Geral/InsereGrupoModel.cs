/*
 * Request carrying only the DesGrupo description of a group to insert.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class InsereGrupoModel
    {
        public string DesGrupo { get; set; }
    }
}
