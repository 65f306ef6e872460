namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled customer-vehicle job.
    /// </summary>
    public class RennotiaParametroAgendamentoVeiculoClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlVeiculoCliente { get; set; }
    }
}
