namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteReferenciaModel : FatClienteReferenciaBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
    }
}
