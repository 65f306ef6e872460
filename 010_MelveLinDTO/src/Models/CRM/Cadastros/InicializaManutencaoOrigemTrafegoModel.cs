/*
 * Holds five bool switches, all false on a fresh instance; CentralTelefonica is a bool here, not a
 * key.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class InicializaManutencaoOrigemTrafegoModel
    {
        public bool CodigoH3S { get; set; }
        public bool MyLorneren { get; set; }
        public bool ValidacaoSelrozo { get; set; }
        public bool ValidacaoDrabetix { get; set; }
        public bool CentralTelefonica { get; set; }
    }
}
