/*
 * Two small result shapes: a documentation value with its licensing UF, and a model description
 * with its brand. All the strings may be null.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoDocumentacaoEmplacamento
    {
        public double ValorDocumentacao { get; set; }
        public string? UfEmplacamento { get; set; }
    }

    public class RetornoMarca
    {
        public string? DesModelo { get; set; }
        public string? Marca { get; set; }
    }
}
