/*
 * Pairs a report file name with its content, typed as object so any value can be assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyItemClasseEspecialRelatorioArquivo
    {
        public string NomeArquivo { get; set; }
        public object Arquivo { get; set; }
    }
}
