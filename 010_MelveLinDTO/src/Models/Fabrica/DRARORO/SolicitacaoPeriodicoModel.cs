namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class SolicitacaoPeriodicoModel
    {
        public List<string> Servicos { get; set; }
        public string Descricao { get; set; }
        public string TipoServico { get; set; }
        public int? Kit { get; set; }
        public List<string> Pecas { get; set; }
    }
}
