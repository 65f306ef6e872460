namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of the invoice whose closing is checked, and the user asking.
    /// </summary>
    public class ConsultaFechamentoRequest : FatMovimentoCapaBaseModel
    {
        public int Usuario { get; set; }
    }
}
