/*
 * Extends the base key with a record's settings, so one instance holds both the inherited
 * CentralTelefonica and its values.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacLigacaoCentralModel : CacLigacaoCentralBaseModel
    {
        /// <summary>
        /// F, P or D (CacLigacaoCentralModulo.ValidaTipoCentral).
        /// </summary>
        public char? TipoCentral { get; set; }
        /// <summary>
        /// Ports and addresses are kept as strings, with no format or range checked here.
        /// </summary>
        public string Ativo { get; set; }
        public string CallIp { get; set; }
        public string CallPorta { get; set; }
        public string Conta { get; set; }
        public string Nome { get; set; }
        public string RecordDiretorio { get; set; }
        public string RecordIp { get; set; }
        public string RecordPorta { get; set; }
        public string Rota { get; set; }
    }
}
