/*
 * Adds two name strings, Nome and NomeUsuarioUltAlterou, with no Column attribute.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteHistoricoNomeModel : FatClienteHistoricoModel
    {
        public string Nome { get; set; }
        public string NomeUsuarioUltAlterou { get; set; }
    }
}
