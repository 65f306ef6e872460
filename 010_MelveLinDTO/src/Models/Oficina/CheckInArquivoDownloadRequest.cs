/*
 * Carries a single unvalidated path string, so null or empty values are accepted.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class CheckInArquivoDownloadRequest
    {
        public string CaminhoCompleto { get; set; }
    }
}
