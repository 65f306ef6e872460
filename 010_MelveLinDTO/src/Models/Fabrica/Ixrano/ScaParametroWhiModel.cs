/*
 * Describes the Whi integration settings, binding each property to its column and limiting what
 * validation accepts. In the messages, {0} becomes the field's name and {1} the maximum length, or
 * {1} and {2} the bounds of a range.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaParametroWhiModel
    {
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("WEBSERVICE_LEITURA_WHI")]
        public string WebserviceLeituraWhi { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("WEBSERVICE_GRAVACAO_WHI")]
        public string WebserviceGravacaoWhi { get; set; }

        /// <summary>
        /// A char is never null, so Required is always met and the pattern does the restricting.
        /// Because the whole value must match, only S or N is accepted.
        /// </summary>
        [Required(ErrorMessage = "A Utiliza Integração WHI é obrigatória. ")]
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Column("UTILIZA_INTEGRACAO_WHI")]
        public char UtilizaIntegracaoWhi { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("USUARIO_WHI")]
        public string UsuarioWhi { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("SENHA_WHI")]
        public string SenhaWhi { get; set; }

        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("PROTOCOLO_WHI")]
        public string ProtocoloWhi { get; set; }

        /// <summary>
        /// A null port passes Range, which checks only values that are present; otherwise 0 to
        /// 99999 is accepted, so 22 passes and 100000 fails.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("PORTA_COMUNICACAO_SFTP_WHI")]
        public int? PortaComunicacaoSftpWhi { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CAMINHO_SFTP_WHI")]
        public string CaminhoSftpWhi { get; set; }

        /// <summary>
        /// User and password for this SFTP allow at most 30 characters. The other text fields allow
        /// 100, except ProtocoloWhi, which allows 10.
        /// </summary>
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("USUARIO_SFTP_WHI")]
        public string UsuarioSftpWhi { get; set; }

        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("SENHA_SFTP_WHI")]
        public string SenhaSftpWhi { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DIR_SAIDA_SFTP_WHI")]
        public string DirSaidaSftpWhi { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DIR_FALHA_SFTP_WHI")]
        public string DirFalhaSftpWhi { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DIR_SAIDA_SFTP_ENVIADOS_WHI")]
        public string DirSaidaSftpEnviadosWhi { get; set; }
    }
}
