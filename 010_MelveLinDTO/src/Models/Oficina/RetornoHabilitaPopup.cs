/*
 * Carries six booleans, all false by default, an optional SituacaoOS and an optional ListaBotoes
 * object. A caller that sets only some of the flags leaves the rest false.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornoHabilitaPopup
    {
        public bool BtnAutorizaE { get; set; } = false;
        public bool BtnAutorizaI { get; set; } = false;
        public bool BtnAutorizaG { get; set; } = false;
        public bool BtnAutorizaR { get; set; } = false;
        public bool BtnAutorizaPMS { get; set; } = false;
        public bool FechaOSVencida { get; set; } = false;
        public int? SituacaoOS { get; set; }

        public ListaBotõesTelaManutencaoOrdemServico? ListaBotoes { get; set; }
    }
}
