/*
 * Header fields for a log entry: Sequencia, company, dealer, user, Cliente, Processo name and
 * DataEnvio.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogLgpdCapaModel
    {
        public int Sequencia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public DateTime DataEnvio { get; set; }
        public int Cliente { get; set; }
        public string Processo { get; set; }
    }
}
