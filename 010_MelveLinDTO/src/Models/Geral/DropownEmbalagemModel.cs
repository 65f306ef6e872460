/*
 * Adds a Contato string to the fields inherited from IdentificadorBaseAtendimentoModel.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class DropownEmbalagemModel : IdentificadorBaseAtendimentoModel
    {
        public string Contato { get; set; }
    }
}
