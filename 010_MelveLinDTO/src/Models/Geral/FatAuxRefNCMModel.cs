/*
 * Holds PctMargemLucroNcm and its Paralelo variant as nullable doubles. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FatAuxRefNCMModel
    {
        public double? PctMargemLucroNcmParalelo { get; set; }
        public double? PctMargemLucroNcm { get; set; }
    }
}
