/*
 * Carries a source and a destination file string, set either through the two-argument constructor
 * or assigned after the parameterless one.
 */
namespace MelveLin.DTO.Models.Seguranca
{
    public class ArquivoOrigemDestinoModel
    {
        public ArquivoOrigemDestinoModel() { }
        public ArquivoOrigemDestinoModel(string arquivoOrigem, string arquivoDestino)
        {
            ArquivoOrigem = arquivoOrigem;
            ArquivoDestino = arquivoDestino;
        }
        public string ArquivoOrigem { get; set; }
        public string ArquivoDestino { get; set; }
    }
}
