namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgItemModel : HadSgItemBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Lancamento { get; set; }
        public int Sequencia { get; set; }
        public string Comentario8888 { get; set; }
        public string ItemEstoque { get; set; }
        public string ItemSublet { get; set; }
        public string LctoPs { get; set; }
        public decimal Quantidade { get; set; }
        public string Servico { get; set; }
        public string Servico8888 { get; set; }
        public decimal ValLancamento { get; set; }
    }
}
