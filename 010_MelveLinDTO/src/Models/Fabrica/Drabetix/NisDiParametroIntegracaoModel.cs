/*
 * Column-mapped, validated integration parameter records. NisDiParametroIntegracaoBaseModel holds
 * the three key columns Empresa, Revenda and IdNisdiinttip. NisDiParametroIntegracaoModel extends
 * it with an Id, audit dates, web-service and FTP settings, a start and end hour, an interval, a
 * last-run time and further optional columns. Nullable types mark columns that may be empty, and
 * Range and MaxLength limits apply only when the model is validated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class NisDiParametroIntegracaoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Same two-digit limit as Revenda: 0 to 99 pass, and 100 fails with the two-digit message.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_NISDIINTTIP")]
        public int IdNisdiinttip { get; set; }
    }

    public class NisDiParametroIntegracaoModel : NisDiParametroIntegracaoBaseModel
    {
        /// <summary>
        /// The range reaches 9999999999, which is above int's maximum of 2147483647, so the value
        /// is held in a long; 10000000000 fails validation.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID")]
        public long Id { get; set; }

        [Required]
        [Column("DATA_CADASTRADO")]
        public DateTime DataCadastrado { get; set; }

        [Required]
        [Column("DATA_ALTERADO")]
        public DateTime DataAlterado { get; set; }

        [Column("DATA_DESATIVADO")]
        public DateTime? DataDesativado { get; set; }

        /// <summary>
        /// Both credential fields are optional, while EnderecoWs below is required and limited to
        /// 250 characters.
        /// </summary>
        [MaxLength(50)]
        [Column("USUARIO_WS")]
        public string UsuarioWs { get; set; }

        [MaxLength(50)]
        [Column("SENHA_WS")]
        public string SenhaWs { get; set; }

        [Required]
        [MaxLength(250)]
        [Column("ENDERECO_WS")]
        public string EnderecoWs { get; set; }

        /// <summary>
        /// HoraInicio and HoraFim are full DateTime values; nothing in this class relates them to
        /// UltimaExecucao or to the interval.
        /// </summary>
        [Required]
        [Column("HORA_INICIO")]
        public DateTime HoraInicio { get; set; }

        [Required]
        [Column("HORA_FIM")]
        public DateTime HoraFim { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("INTERVALO_ENTRE_EXECUCAO")]
        public int IntervaloEntreExecucao { get; set; }

        [Required]
        [Column("ULTIMA_EXECUCAO")]
        public DateTime UltimaExecucao { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }

        /// <summary>
        /// Range 0 to 9 limits Ativo to one digit, so 10 fails validation.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("ATIVO")]
        public int Ativo { get; set; }

        [Column("ULTIMO_ID_BELTARO")]
        public long? UltimoIdBeltaro { get; set; }

        [MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }

        [MaxLength(200)]
        [Column("ENDERECO_HOST_FTP")]
        public string EnderecoHostFtp { get; set; }

        [MaxLength(40)]
        [Column("USUARIO_FTP")]
        public string UsuarioFtp { get; set; }

        [MaxLength(200)]
        [Column("DIRETORIO_PRIVATE_KEY")]
        public string DiretorioPrivateKey { get; set; }

        /// <summary>
        /// Nullable, and unlike NisDclPort it has no Range limit.
        /// </summary>
        [Column("PORTA_FTP")]
        public int? PortaFtp { get; set; }

        [Column("DATA_INICIO_CONSUMO")]
        public DateTime? DataInicioConsumo { get; set; }

        [MaxLength(10)]
        [Column("FORMULA_OUTRAS_MARCAS")]
        public string FormulaOutrasMarcas { get; set; }

        [Column("NRO_TENTATIVAS")]
        public long? NroTentativas { get; set; }
    }
}
