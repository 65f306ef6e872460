namespace MelveLin.DTO.Models.Pecas
{
    public class PecAgrupaItensModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Id { get; set; }
        public DateTime DtaAlterCommerce { get; set; }
    }
}
