/*
 * Carries the order, client, user and order type keyed by Empresa and Revenda, with the
 * PerguntaGeraContato answer as a string.
 */
namespace MelveLin.DTO.Models.Oficina.CDT.Servico
{
    public class SolicitaEnvioCdtModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int NroOs { get; set; }
        public string TipoOs { get; set; }
        public int Usuario { get; set; }
        public string PerguntaGeraContato { get; set; }
    }
}
