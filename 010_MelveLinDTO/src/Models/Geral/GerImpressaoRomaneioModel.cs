/*
 * One print request for a romaneio: printer, TipoRomaneio char, company, dealer, Contato and
 * Romaneio numbers, requesting user, and request and print times. DataImpressao is non-nullable,
 * so if it is never set it reads DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerImpressaoRomaneioModel : GerImpressaoRomaneioBaseModel
    {
        public int Impressora { get; set; }
        public char TipoRomaneio { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long Romaneio { get; set; }
        public int UsuarioSolicitacao { get; set; }
        public DateTime DataSolicitacao { get; set; }
        public int Id { get; set; }
        public DateTime DataImpressao { get; set; }
    }
}
