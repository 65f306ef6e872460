namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaFechamentoRequest
    {
        public int Usuario { get; set; }
    }
}
