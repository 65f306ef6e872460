namespace MelveLin.DTO.Models.Peca
{
    public class AgendasRecepcaoModel
    {
        public int EmpresaVendedor { get; set; }
        public int RevendaVendedor { get; set; }
        public int CodigoConsultor { get; set; }
        public int CodigoUsuario { get; set; }
        public string Foto { get; set; }
        public string NomeConsultor { get; set; }
        public string StatusConsultor { get; set; }
    }
}
