/*
 * Request parameters for the price file: DestinoArquivo, NomeArquivo, Usuario, Empresa and
 * Revenda.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GeraArquivoPrecosPecasRequest
    {
        public string DestinoArquivo { get; set; }
        public int Usuario { get; set; }
        public string NomeArquivo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
