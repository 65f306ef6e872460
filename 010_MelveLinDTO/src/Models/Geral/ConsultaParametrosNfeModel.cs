/*
 * Holds one set of NFe configuration values for a CNPJ: service endpoint strings, file and folder
 * paths, certificate data and single-character mode flags. Only Cnpj is required and every other
 * member is nullable, so a partly filled record still validates. The MaxLength limits are checked
 * only when the object goes through data-annotation validation, not when a property is assigned.
 */
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaParametrosNfeModel
    {
        [MaxLength(2)]
        public string? TipoUtilizacaoNfe { get; set; }
        [MaxLength(255)]
        public string? WsIntegracaoNfe { get; set; }
        [MaxLength(255)]
        public string? PathSchemaNfe { get; set; }
        [MaxLength(400)]
        public string? WsRecepcaoDpecHom { get; set; }
        [MaxLength(400)]
        public string? WsRecepcaoDpecPro { get; set; }
        /// <summary>
        /// NfeAmbiente has no range attribute, so any int value, or null, passes validation.
        /// </summary>
        public int? NfeAmbiente { get; set; }
        [MaxLength(255)]
        public string? PathCertificado { get; set; }
        [MaxLength(40)]
        public string? PasswordCertificado { get; set; }
        public int? CodUf { get; set; }
        [MaxLength(400)]
        public string? NfeCertificado { get; set; }
        [MaxLength(10)]
        public string? NfeUfNormal { get; set; }
        [MaxLength(255)]
        public string? PastaNfeEmitida { get; set; }
        /// <summary>
        /// The Pro fields from here and the Hom fields from HomNferecepcao onward form matching
        /// pairs, one per service, each capped at 400 characters. ConsultaParametrosNfeWsModel
        /// repeats eight of these pairs.
        /// </summary>
        [MaxLength(400)]
        public string? ProNferecepcao { get; set; }
        [MaxLength(400)]
        public string? ProNferetrecepcao { get; set; }
        [MaxLength(400)]
        public string? ProNfecancelamento { get; set; }
        [MaxLength(400)]
        public string? ProNfeinutilizacao { get; set; }
        [MaxLength(400)]
        public string? ProNfeconsultaprotocolo { get; set; }
        [MaxLength(400)]
        public string? ProNfestatusservico { get; set; }
        [MaxLength(400)]
        public string? ProNfeevento { get; set; }
        [MaxLength(400)]
        public string? ProCartaCorrecao { get; set; }
        /// <summary>
        /// ManifestoDest and DistribuicaoNfe, in both their Pro and Hom forms, appear only in this
        /// model and not in the Ws variant.
        /// </summary>
        [MaxLength(400)]
        public string? ProManifestoDest { get; set; }
        [MaxLength(400)]
        public string? ProDistribuicaoNfe { get; set; }
        [MaxLength(400)]
        public string? HomNferecepcao { get; set; }
        [MaxLength(400)]
        public string? HomNferetrecepcao { get; set; }
        [MaxLength(400)]
        public string? HomNfecancelamento { get; set; }
        [MaxLength(400)]
        public string? HomNfeinutilizacao { get; set; }
        [MaxLength(400)]
        public string? HomNfeconsultaprotocolo { get; set; }
        [MaxLength(400)]
        public string? HomNfestatusservico { get; set; }
        [MaxLength(400)]
        public string? HomNfeevento { get; set; }
        [MaxLength(400)]
        public string? HomCartaCorrecao { get; set; }
        [MaxLength(400)]
        public string? HomManifestoDest { get; set; }
        [MaxLength(400)]
        public string? HomDistribuicaoNfe { get; set; }
        [MaxLength(10)]
        public string? Versao { get; set; }
        /// <summary>
        /// Each char? flag holds a single character and has no allowed-value check, unlike the S/N
        /// string fields elsewhere in this namespace.
        /// </summary>
        public char? TipoSincronia { get; set; }
        public char? UsaNfce { get; set; }
        [MaxLength(250)]
        public string? NfceEndereco { get; set; }
        [MaxLength(150)]
        public string? DirArquivosTxt { get; set; }
        public char? NfeTipoContingencia { get; set; }
        public int? SistemaSat { get; set; }
        public char? TipointNfe { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default. MaxLength(14) fits
        /// a 14-digit CNPJ only when it is written without punctuation.
        /// </summary>
        [Required]
        [MaxLength(14)]
        public string Cnpj { get; set; }
    }
}
