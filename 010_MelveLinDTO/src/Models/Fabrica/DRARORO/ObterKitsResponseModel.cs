namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class ObterKitsResponseModel
    {
        public int ValorTotal { get; set; }
        public int Kit { get; set; }
        public string Descricao { get; set; }
        public List<string> Pecas { get; set; }
        public List<string> Servicos { get; set; }
    }
}
