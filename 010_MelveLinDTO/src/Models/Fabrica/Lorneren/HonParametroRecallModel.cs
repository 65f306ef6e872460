/*
 * Groups recall parameters; here NumOpcao is a string and NumeroDn is nullable, while
 * IntChamadaRecallModel types both as int.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HonParametroRecallModel
    {
        public string NumOpcao { get; set; }
        public int? NumeroDn { get; set; }
        public string TipoServicoOsRecall { get; set; }
        public string ChaveAcesso { get; set; }
    }
}
