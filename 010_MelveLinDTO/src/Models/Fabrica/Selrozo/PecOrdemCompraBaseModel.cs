namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class PecOrdemCompraBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int OrdemCompra { get; set; }
    }
}
