/*
 * Pairs an integer Empresa code with an integer Revenda code in one result row.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaArquivoEnvgavEmpresaRevendaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
