/*
 * Pairs a file name with file content typed as object, so any representation fits.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaCheckListOSResult
    {
        public string NomeArquivo { get; set; }
        public object Arquivo { get; set; }
    }
}
