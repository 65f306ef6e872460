namespace MelveLin.DTO.Models.CRM
{
    public class FrequenciaVisitaModel
    {
        public string TamanhoFrota { get; set; }
        public int Frio { get; set; }
        public int Morno { get; set; }
        public int Quente { get; set; }
        public int SuperQuente { get; set; }
        public string Descricao { get; set; }
        public long Minimo { get; set; }
    }
}
