
/*
 * Groups company, dealer, contact, transaction type and client codes into one query key.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class FatAdiantamentoAbertoClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string TipoTransacao { get; set; }
        public int Cliente { get; set; }
    }
}
