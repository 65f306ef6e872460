namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroQualificacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long Ficha { get; set; }
    }
}
