/*
 * Holds one Pix key of a client: the key, its one-char type with description, account type code
 * and description, default flag, notes and optional sequence.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteChavePixModel
    {
        public string ChavePix { get; set; }
        public int? Sequencia { get; set; }
        public string Padrao { get; set; }
        public char TipoChavePix { get; set; }
        public int Cliente { get; set; }
        public string Observacoes { get; set; }
        public string DescricaoTipoChavePix { get; set; }
        public string DescricaoTipoContaPix { get; set; }
        public string TipoContaPix { get; set; }
    }
}
