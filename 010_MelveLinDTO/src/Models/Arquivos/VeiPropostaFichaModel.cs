/*
 * Contato is an int here, though other models use long, so larger codes do not fit. Both fields
 * read 0 when unset.
 */
namespace MelveLin.DTO.Models.Arquivos
{
    public class VeiPropostaFichaModel
    {
        public int Contato { get; set; }
        public long Ficha { get; set; }
    }
}
