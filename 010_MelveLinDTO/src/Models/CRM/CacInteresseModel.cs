using MelveLin.DTO.VO;

namespace MelveLin.DTO.Models.CRM
{
    public class CacInteresseModel : CacInteresseBaseModel
    {
        public string PretendidoNu { get; set; }
        public string ClienteMarca { get; set; }
        public string MarcaClienteAtual { get; set; }
        public string ModeloVeiculoAtual { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public double Preco { get; set; }
    }
}
