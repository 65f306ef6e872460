/*
 * Sends an optional client with two flag characters, and returns those flags plus whether
 * BaseCalculoReduzida can be edited.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FornecedorNotaExitRequest
    {
        public int? Cliente { get; set; }
        public char? BaseCalculoReduzida { get; set; }
        public char? Previsao { get; set; }
    }

    public class FornecedorNotaExitResult
    {
        public bool BaseCalculoReduzidaEnabled { get; set; }
        public char? BaseCalculoReduzida { get; set; }
        public char? Previsao { get; set; }
    }
}
