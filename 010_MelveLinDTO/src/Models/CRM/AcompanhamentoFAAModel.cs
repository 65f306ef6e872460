/*
 * A flat row for one contact. Nearly every field is a string that stays null until set, while the
 * numeric and date fields differ in whether they accept null.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class AcompanhamentoFAAModel
    {
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue. DtaPrimeiraInteracao, by
        /// contrast, can be null.
        /// </summary>
        public DateTime DtaContato { get; set; }
        /// <summary>
        /// DiaAniver is nullable but MesAniver is not, so a missing month reads as 0 while a
        /// missing day reads as null.
        /// </summary>
        public int? DiaAniver { get; set; }
        public string Aniversariante { get; set; }
        public DateTime? DtaPrimeiraInteracao { get; set; }
        public int MesAniver { get; set; }
        public string IISStatus { get; set; }
        public string Campanha { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// Cliente and Empresa are plain ints and read as 0 when unset.
        /// </summary>
        public int Cliente { get; set; }
        public string ClienteHotLead { get; set; }
        public string ClienteIndicouVendedor { get; set; }
        public int CodigoLeadNaRenault { get; set; }
        public string DesContato { get; set; }
        public string DesFormaContato { get; set; }
        public string DesMotivo { get; set; }
        public string DesRevisaoServico { get; set; }
        public string DesSubtipo { get; set; }
        public string DescricaoEvento { get; set; }
        public string DescricaoLANRERIA { get; set; }
        public int Empresa { get; set; }
        public string Frotista { get; set; }
        public string HotLead { get; set; }
        public string InteCliente { get; set; }
        public string Login { get; set; }
        public string Nome { get; set; }
        public string Placa { get; set; }
        public string PosVenda { get; set; }
        public string PrimeiroEncaminhado { get; set; }
        public string Procon { get; set; }
        public string Proposta { get; set; }
        public string Providencias { get; set; }
        public string Questionario { get; set; }
        public string Reclamacao { get; set; }
        public string Resultado { get; set; }
        public string SituacaoCon { get; set; }
        public string TipoRevisaoServico { get; set; }
    }
}
