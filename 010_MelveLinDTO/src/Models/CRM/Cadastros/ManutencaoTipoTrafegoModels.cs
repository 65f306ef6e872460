/*
 * Holds a row with an int tipoTrafego, a char ativo that reads '\0' unset, and a nullable tipo.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class ManutencaoTipoTrafegoModels
    {
        public int empresa { get; set; }
        public int tipoTrafego { get; set; }
        public string desTipoTrafego { get; set; }
        public char ativo { get; set; }
        public char? tipo { get; set; }
    }
}
