namespace MelveLin.DTO.Models.CRM
{
    public class AcompanhamentoFAAModel
    {
        public DateTime DtaContato { get; set; }
        public int? DiaAniver { get; set; }
        public string Aniversariante { get; set; }
        public DateTime? DtaPrimeiraInteracao { get; set; }
        public int MesAniver { get; set; }
        public string IISStatus { get; set; }
    }
}
