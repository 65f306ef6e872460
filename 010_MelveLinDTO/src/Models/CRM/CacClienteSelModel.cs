/*
 * Adds the non-key columns of a CacClienteSel row to its inherited key.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacClienteSelModel : CacClienteSelBaseModel
    {
        /// <summary>
        /// A non-nullable char, so an unset value is '\0' rather than any letter.
        /// </summary>
        public char Excluido { get; set; }
        public string Chassi { get; set; }
        public string ChaveSelecionada { get; set; }
        /// <summary>
        /// The three DtaTentativa fields are not nullable, so unset dates read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DtaTentativa1 { get; set; }
        public DateTime DtaTentativa2 { get; set; }
        public DateTime DtaTentativa3 { get; set; }
        public string EmailEnviado { get; set; }
        public int EmpresaOrigem { get; set; }
        public int EmpresaVendedor { get; set; }
        public int NroTentativas { get; set; }
        public string Observacao { get; set; }
        public string Resposta { get; set; }
        public int RevendaOrigem { get; set; }
        public int RevendaVendedor { get; set; }
        /// <summary>
        /// The only nullable field in this class, so it alone can be null.
        /// </summary>
        public int? TipoRevisaoServico { get; set; }
        public int Usuario { get; set; }
        public string Vendedor { get; set; }
    }
}
