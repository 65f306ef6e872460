namespace MelveLin.DTO.Models.Faturamento
{
    public class ProcurarVeiculosModel
    {
        public string NomeFamilia { get; set; }
    }
}
