/*
 * Pairs an evaluation service description with an optional photo id and its raw image bytes.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AvalicaoServFotosModel
    {
        public string DesServico { get; set; }
        public long? IdFoto { get; set; }
        public byte[] Foto { get; set; }
    }
}
