/*
 * Pairs the raw bytes of a file with the IsServicoExpresso flag.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ImpressaoOSLornerenMotosModel
    {
        public byte[] Arquivo { get; set; }
        public bool IsServicoExpresso { get; set; }
    }
}
