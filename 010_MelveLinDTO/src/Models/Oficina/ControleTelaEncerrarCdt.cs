namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Which fields of the screen the user may change; each starts enabled and the module locks
    /// the ones the parameters or permissions fix.
    /// </summary>
    public class ControleTelaEncerrarCdt
    {
        public bool HabilitaInteracaoDataFinal { get; set; } = true;
        public bool HabilitaInteracaoHoraFinal { get; set; } = true;
    }
}
