namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    /// <summary>
    /// Additional value components to be considered in the title payment.
    /// </summary>
    public class ConsiderarNoPagamentoTituloRelTitulosModel
    {
        public bool Contibuicao { get; set; }
        public bool HoldBack { get; set; }
        public bool FloorPlan { get; set; }
        public bool Bonus { get; set; }
    }
}
