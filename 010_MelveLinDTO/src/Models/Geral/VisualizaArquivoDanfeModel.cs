/*
 * Pairs a success flag with a byte array, which is null unless it is assigned.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class VisualizaArquivoDanfeModel
    {
        public bool Result { get; set; }
        public byte[] Foto { get; set; }
    }
}
