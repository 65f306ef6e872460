/*
 * A group, as an integer Grupo code with its DesGrupo description.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerGrupoModel
    {
        public int Grupo { get; set; }
        public string DesGrupo { get; set; }
    }
}
