namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaItemEstoqueModel : ScaItemEstoqueBaseModel
    {
        public decimal AliqCofins { get; set; }
        public decimal AliqPis { get; set; }
        public int CodMargemContr { get; set; }
        public DateTime DataFimValidade { get; set; }
        public DateTime DataIniValidade { get; set; }
        public string DesMargemContr { get; set; }
        public string IndPrecoCliente { get; set; }
        public string MargemContr { get; set; }
        public string Monofasico { get; set; }
        public decimal PercDescPreco { get; set; }
        public decimal PrecoPublicoBalcao { get; set; }
        public string TipoMargemContr { get; set; }
    }
}
