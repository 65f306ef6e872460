namespace MelveLin.DTO.Models.CRM
{
    public class CacFrequenciaVisitaRegiaoBaseModel
    {
        public string Regiao { get; set; }
        public string TamanhoFrota { get; set; }
        public string PropensaoCompra { get; set; }
    }
}
