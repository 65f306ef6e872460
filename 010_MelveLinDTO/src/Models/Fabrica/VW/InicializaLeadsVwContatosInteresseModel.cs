/*
 * Lead contact interest record: lead id and sequence, status, send flag, user, update time and an
 * error code with its description.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class InicializaLeadsVwContatosInteresseModel
    {
        public int CodigoErro { get; set; }
        public DateTime DataAtualizacao { get; set; }
        public string DescricaoErro { get; set; }
        public string Enviou { get; set; }
        public int IdLeadVw { get; set; }
        public int Sequencia { get; set; }
        public string StatusLead { get; set; }
        public int Usuario { get; set; }
    }
}
