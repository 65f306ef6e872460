namespace MelveLin.DTO.Requests
{
    public class PeriodoPesquisaModel
    {
        public DateTime DataPesquisa { get; set; }
        public string Descricao { get; set; }
        public int PesquisaFiltroDias { get; set; }
    }
}
