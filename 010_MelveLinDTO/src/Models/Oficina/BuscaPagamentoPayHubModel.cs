/*
 * Holds the inputs for a payment lookup and carries no validation attributes. TiposServicoOS holds
 * several one-character codes as a list, while TipoAut is a single char.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaPagamentoPayHubModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public List<Char> TiposServicoOS { get; set; }
        public Char TipoAut { get; set; }
        public int Usuario { get; set; }
        public int ClienteEmissaoNF { get; set; }
        public int Departamento { get; set; }
    }
}
