/*
 * Pairs a file name with file content held as an untyped object.
 */
using MelveLin.DTO.Models.Base;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyClasseEspecialRelatorioArquivo
    {
        public string NomeArquivo { get; set; }
        public object Arquivo { get; set; }
    }
}
