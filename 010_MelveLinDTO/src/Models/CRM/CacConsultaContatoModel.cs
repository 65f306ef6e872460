/*
 * A flat result row of a contact query. Most fields are strings, including several held as numbers
 * elsewhere, such as Contato, DiaAniver and MesAniver.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacConsultaContatoModel
    {
        public string Aniversariante { get; set; }
        public int AnoInteresse { get; set; }
        public string AtivoPassivo { get; set; }
        public string AtivoReceptivo { get; set; }
        public string Campanha { get; set; }
        public int Cliente { get; set; }
        public string ClienteIndicouVendedor { get; set; }
        /// <summary>
        /// Contato is a string here, while the other contact models use long, so comparing them
        /// needs parsing.
        /// </summary>
        public string Contato { get; set; }
        public string CorInteresse { get; set; }
        public string DesContato { get; set; }
        public string DesFormaContato { get; set; }
        public string DesMotivo { get; set; }
        public string DesOrigemTrafego { get; set; }
        public string DesRevisaoServico { get; set; }
        public string DesSubtipo { get; set; }
        /// <summary>
        /// DiaAniver and MesAniver are strings here, whereas AcompanhamentoFAAModel uses int? and
        /// int.
        /// </summary>
        public string DiaAniver { get; set; }
        /// <summary>
        /// DtaContato and DtaFechamento are not nullable, so a row with no closing date reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DtaContato { get; set; }
        public DateTime DtaFechamento { get; set; }
        public int Empresa { get; set; }
        public string FamiliaInteresse { get; set; }
        public string Frotista { get; set; }
        public string IIStatus { get; set; }
        public string InteCliente { get; set; }
        public string MarcaInteresse { get; set; }
        public string MesAniver { get; set; }
        public string ModeloInteresse { get; set; }
        public string Nome { get; set; }
        public string Origem2 { get; set; }
        public string PosVenda { get; set; }
        public string Possibilidade { get; set; }
        public string PrimeiroEncaminhamento { get; set; }
        public string Procon { get; set; }
        public string Proposta { get; set; }
        public string Providencias { get; set; }
        public string ProximoContato { get; set; }
        /// <summary>
        /// The only decimal field in this class; it reads 0 when unset.
        /// </summary>
        public decimal QtdDias { get; set; }
        public string Questionario { get; set; }
        public string Resultado { get; set; }
        /// <summary>
        /// Empresa, Revenda, Cliente and AnoInteresse are ints that read 0 when unset.
        /// </summary>
        public int Revenda { get; set; }
        public string SituacaoCon { get; set; }
        public string Telefone1 { get; set; }
        public string Telefone2 { get; set; }
        public string Telefone3 { get; set; }
        public string TipoRevisaoServico { get; set; }
        public string UsuarioAbriu { get; set; }
        public string UsuarioEncaminhado { get; set; }
    }
}
