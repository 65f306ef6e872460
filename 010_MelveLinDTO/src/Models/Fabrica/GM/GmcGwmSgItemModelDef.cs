namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGwmSgItemModel : GmcGwmSgItemBaseModel
    {
        public string ComEngenharia { get; set; }
        public string LctoPs { get; set; }
        public decimal ValLancamento { get; set; }
        public decimal Quantidade { get; set; }
        public string ItemEstoque { get; set; }
        public string Servico { get; set; }
        public string TipoAquisicaoPeca { get; set; }
        public string DescServico { get; set; }
        public int CodigoBac { get; set; }
        public int Empresa { get; set; }
        public string Lancamento { get; set; }
        public int NroOs { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
    }
}
