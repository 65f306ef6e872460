namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Visit frequency row per TamanhoFrota, with long values for Frio, Morno, Quente, SuperQuente
    /// and Minimo plus a Descricao.
    /// </summary>
    public class FrequenciaVisitaModel
    {
        public string TamanhoFrota { get; set; }
        public long Frio { get; set; }
        public long Morno { get; set; }
        public long Quente { get; set; }
        public long SuperQuente { get; set; }
        public string Descricao { get; set; }
        public long Minimo { get; set; }
    }
}
