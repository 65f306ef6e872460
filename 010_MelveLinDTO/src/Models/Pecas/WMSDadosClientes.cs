namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// The customer's name and delivery address (FAT_CLIENTE) written in the comments of the WMS order.
    /// </summary>
    public class WMSDadosClientes
    {
        public string Nome { get; set; }
        public string LogradouroEntrega { get; set; }
        public string MunicipioEntrega { get; set; }
        public string CepEntrega { get; set; }
    }
}
