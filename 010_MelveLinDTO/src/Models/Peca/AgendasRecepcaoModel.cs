namespace MelveLin.DTO.Models.Peca
{
    public class AgendasRecepcaoModel
    {
        public int EmpresaVendedor { get; set; }
        public int RevendaVendedor { get; set; }
    }
}
