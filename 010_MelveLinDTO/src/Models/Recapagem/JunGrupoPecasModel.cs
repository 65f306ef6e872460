/*
 * Adds group data to the key fields. Grupo is nullable, and the char StatusEnvioAlvodor reads '\0'
 * until it is set.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunGrupoPecasModel : JunGrupoPecasBaseModel
    {
        public string Marca { get; set; }
        public int? Grupo { get; set; }
        public int CodigoGrupoAlvodor { get; set; }
        public string DesGrupoAlvodor { get; set; }
        public char StatusEnvioAlvodor { get; set; }
    }
}
