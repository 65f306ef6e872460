/*
 * Carries the values of one recall call; NumOpcao and NumeroDn are non-nullable int, so unset ones
 * read as zero.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class IntChamadaRecallModel
    {
        public string ChaveAcesso { get; set; }
        public string StatusConsistencia { get; set; }
        public string Chassi { get; set; }
        public int NumOpcao { get; set; }
        public int NumeroDn { get; set; }
    }
}
