/*
 * Pairs a report name with the file content as raw bytes.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ImprimeAjusteInventarioModel
    {
        public string NomeRelatorio { get; set; }
        public byte[] Arquivo { get; set; }
    }    
}
