/*
 * Startup switches for the Os opening screen: nineteen independent booleans for fields and tabs
 * such as MotivoRetrabalho, Kmhr, AbaOficinaTecnica, IncluirExcluir and Expresso. Each one
 * defaults to false when not set, and no member derives one switch from another.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class InicializaTelaAberturaOsModel
    {
        public bool MotivoRetrabalho { get; set; }
        public bool Kmhr { get; set; }
        public bool Renault { get; set; }
        public bool NroVirada { get; set; }
        public bool Lorneren { get; set; }
        public bool AbaOficinaTecnica { get; set; }
        public bool AbaVw { get; set; }
        public bool CertificacaoVw { get; set; }
        public bool TipoMarcaQt { get; set; }
        public bool IncluirExcluir { get; set; }
        public bool Cmm { get; set; }
        public bool Icm { get; set; }
        public bool AbaLanreria { get; set; }
        public bool Expresso { get; set; }
        public bool DepartamnetoOutraRevenda { get; set; }
        public bool PropostaFil { get; set; }
        public bool VeiculoDrabetix { get; set; }
        public bool RecallDrabetix { get; set; }
        public bool Scania { get; set; }
    }
}
