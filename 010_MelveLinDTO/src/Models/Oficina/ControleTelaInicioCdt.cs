namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Which fields of the screen the user may change; each starts enabled and the module locks
    /// the ones the parameters or permissions fix.
    /// </summary>
    public class ControleTelaInicioCdt
    {
        public bool HabilitaInteracaoMecanico { get; set; } = true;
        public bool HabilitaInteracaoHoraInicial { get; set; } = true;
        public bool HabilitaInteracaoHoraPadrao { get; set; } = true;
    }
}
