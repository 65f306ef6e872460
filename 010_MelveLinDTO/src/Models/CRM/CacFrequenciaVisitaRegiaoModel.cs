namespace MelveLin.DTO.Models.CRM
{
    public class CacFrequenciaVisitaRegiaoModel : CacFrequenciaVisitaRegiaoBaseModel
    {
        public long Frequencia { get; set; }
        public string PropensaoCompra { get; set; }
        public string Regiao { get; set; }
        public string TamanhoFrota { get; set; }
    }
}
