namespace MelveLin.DTO.Models.Pecas
{
    public class PecTabelaPrecoModel : PecTabelaPrecoBaseModel
    {
        public string Descricao { get; set; }
        public int Empresa { get; set; }
        public string Tabela { get; set; }
    }
}
