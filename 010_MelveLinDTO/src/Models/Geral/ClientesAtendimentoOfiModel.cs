/*
 * Holds up to six customer codes for one service: contact, insurer, and separate note-issuing and
 * billing customers for parts and for services; each is nullable, so unset is distinct from zero.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ClientesAtendimentoOfiModel
    {
        public int? ClienteContato { get; set; }
        public int? ClienteSeguradora { get; set; }
        public int? ClienteEmissaoNFPecas { get; set; }
        public int? ClienteEmissaoNFServicos { get; set; }
        public int? ClienteFaturamentoPecas { get; set; }
        public int? ClienteFaturamentoServicos { get; set; }
    }
}
