/*
 * Holds a defect group. It has its code, single-char situation, description and optional
 * inactivation date, beside the inherited id.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadGrupoDefeitoModel : ScaCadGrupoDefeitoBaseModel
    {
        public string CodGrupoDefeito { get; set; }
        public char Situacao { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// DtaInativacao is nullable, so an active group can leave it null.
        /// </summary>
        public DateTime? DtaInativacao { get; set; }
        public int IdGrupoDefeito { get; set; }
    }
}
