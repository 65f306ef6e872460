/*
 * Holds the DesServico, CaminhoArquivo and DirFotoVei strings plus an optional byte array Foto,
 * which is null when absent.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class AvalicaoServFotosModel
    {
        public string DesServico { get; set; }
        public string CaminhoArquivo { get; set; }
        public string DirFotoVei { get; set; }

        public byte[]? Foto { get; set; }
    }
}
