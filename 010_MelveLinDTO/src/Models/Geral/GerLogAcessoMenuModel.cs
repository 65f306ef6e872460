/*
 * Menu access log entry: user, company, dealer, menu name, access time, a MelveLin string and a
 * decimal QtdAcessos count.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogAcessoMenuModel
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Menu { get; set; }
        public DateTime DataHoraAcesso { get; set; }
        public string MelveLin { get; set; }
        public decimal QtdAcessos { get; set; }
    }
}
