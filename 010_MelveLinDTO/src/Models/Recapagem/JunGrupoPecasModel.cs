namespace MelveLin.DTO.Models.Recapagem
{
    public class JunGrupoPecasModel : JunGrupoPecasBaseModel
    {
        public string Marca { get; set; }
        public string Grupo { get; set; }
        public int CodigoGrupoAlvodor { get; set; }
        public string DesGrupoAlvodor { get; set; }
        public char StatusEnvioAlvodor { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
    }
}
