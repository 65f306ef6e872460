/*
 * Pairs a NumeroDn with a header file name.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaHeaderCoresModel
    {
        public string NumeroDn { get; set; }
        public string NomeArquivoHeader { get; set; }
    }
}
