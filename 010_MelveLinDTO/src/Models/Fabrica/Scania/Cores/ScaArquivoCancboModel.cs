/*
 * Groups the segments of one file: a Unh segment, a Bgm segment, a list of E03 segments and a Unt
 * segment, all null until assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoCancboModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoE03Model> ListaSegmentoE03 { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }
    }
}
