namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Motivo de débito da garantia GWM (tabela GMC_GWM_MOTIVO_DEBITO)
    /// </summary>
    public class MotivosDebitoModelGWM
    {
        public string MotivoDebito { get; set; }
        public string Descricao { get; set; }
    }
}
