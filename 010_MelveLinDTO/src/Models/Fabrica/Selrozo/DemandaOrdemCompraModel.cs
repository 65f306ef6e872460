namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class DemandaOrdemCompraModel
    {
        public string Origem { get; set; }
        public string Contato { get; set; }
        public string DemandaCriada { get; set; }
        public int ToySugestao { get; set; }
    }
}
