namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class CacChecklistMecItemModel
    {
        public int Empresa { get; set; }
        public string Passo { get; set; }
        public string Item { get; set; }
        public string Descricao { get; set; }
        public string Acao { get; set; }
        public string OK { get; set; }
        public string Observacao { get; set; }
        public string Valor { get; set; }
    }
}
