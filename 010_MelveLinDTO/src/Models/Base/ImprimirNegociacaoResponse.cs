/*
 * Returns a header string together with a file's raw bytes; File is null until set.
 */
namespace MelveLin.DTO.Models.Base
{
    public class ImprimirNegociacaoResponse
    {
        public string Header { get; set; }
        public byte[] File { get; set; }
    }
}
