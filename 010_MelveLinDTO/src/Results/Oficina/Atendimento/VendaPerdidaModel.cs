namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    /// <summary>
    /// Lost-sale data offered when a part is removed from the order: the quantity removed and
    /// which of the lost-sale fields the screen shows.
    /// </summary>
    public class VendaPerdidaModel
    {
        public double QtdePerdida { get; set; }
        public bool QtdePerdidaVisible { get; set; }
        public bool EnviarProspeccaoVisible { get; set; }
    }
}
