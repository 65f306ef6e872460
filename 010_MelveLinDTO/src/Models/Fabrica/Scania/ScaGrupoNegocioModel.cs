/*
 * Business group entry: integer code CodGrupo and its description DesGrupo.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaGrupoNegocioModel : ScaGrupoNegocioBaseModel
    {
        public int CodGrupo { get; set; }
        public string DesGrupo { get; set; }
    }
}
