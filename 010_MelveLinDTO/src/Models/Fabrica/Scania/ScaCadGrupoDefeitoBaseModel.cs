/*
 * Holds the key of a defect group: its integer id.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadGrupoDefeitoBaseModel
    {
        public int IdGrupoDefeito { get; set; }
    }
}
