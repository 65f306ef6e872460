using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe CacAlertasContatosBaseModel
    * </summary>
    */
    public class CacAlertasContatosBaseModel
    {
        #region Propriedades

        /// <summary>
        /// Range caps the key at twelve digits to match the column width; zero passes validation.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("SEQUENCIA_ALERTA")]
        /**
        * <summary>
        * Propriedade do tipo long que informa o valor de SequenciaAlerta.
        * </summary>
        * <remarks>
        * DataType(long)
        * len(12)
        * required
        * </remarks>
        */
        public long SequenciaAlerta { get; set; }

        #endregion Propriedades
    }

    /**
    * <summary>
    * Classe CacAlertasContatosModel
    * </summary>
    */
    public class CacAlertasContatosModel : CacAlertasContatosBaseModel
    {
        #region Propriedades

        /// <summary>
        /// Zero is inside the allowed range, so Required on a non-nullable int never rejects a
        /// missing value; an omitted Empresa arrives as 0.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        /**
        * <summary>
        * Propriedade do tipo int que informa o valor de Empresa.
        * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * required
         * </remarks>
        */
        public int Empresa { get; set; }

        /// <summary>
        /// The dealership code is limited to two digits, 0 to 99, unlike the six-digit company
        /// code.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        /**
        * <summary>
        * Propriedade do tipo int que informa o valor de Revenda.
        * </summary>
        * <remarks>
        * DataType(int)
        * len(2)
        * required
        * </remarks>
        */
        public int Revenda { get; set; }

        /// <summary>
        /// Nullable, so an alert can apply to every department when left empty.
        /// </summary>
        [Column("DEPARTAMENTO")]
        /**
        * <summary>
        * Propriedade do tipo int que informa o valor de Departamento.
        * </summary>
        * <remarks>
        * DataType(int)
        * len(6)
        * </remarks>
        */
        public int? Departamento { get; set; }

        /// <summary>
        /// Nullable like Departamento; null leaves the alert not tied to one salesperson.
        /// </summary>
        [Column("VENDEDOR")]
        /**
        * <summary>
        * Propriedade do tipo int que informa o valor de Vendedor.
        * </summary>
        * <remarks>
        * DataType(int)
        * len(6)
        * </remarks>
        */
        public int? Vendedor { get; set; }

        /// <summary>
        /// Required on a char cannot fail because a char always has a value; an omitted flag binds
        /// as the null character.
        /// </summary>
        [Required]
        [Column("ENVIAR_EMAIL_VENDEDOR")]
        /**
        * <summary>
        * Propriedade do tipo char que informa o valor de EnviarEmailVendedor.
        * </summary>
        * <remarks>
        * DataType(char)
        * len(1)
        * required
        * </remarks>
        */
        public char EnviarEmailVendedor { get; set; }

        [Required]
        [Column("NOTIFICAR_GERENTE")]
        /**
        * <summary>
        * Propriedade do tipo char que informa o valor de NotificarGerente.
        * </summary>
        * <remarks>
        * DataType(char)
        * len(1)
        * required
        * </remarks>
        */
        public char NotificarGerente { get; set; }

        [Required]
        [Column("ENVIAR_EMAIL_GERENTE")]
        /**
        * <summary>
        * Propriedade do tipo char que informa o valor de EnviarEmailGerente.
        * </summary>
        * <remarks>
        * DataType(char)
        * len(1)
        * required
        * </remarks>
        */
        public char EnviarEmailGerente { get; set; }

        [Required]
        [Column("STATUS_ATENDIMENTO")]
        /**
        * <summary>
        * Propriedade do tipo char que informa o valor de StatusAtendimento.
        * </summary>
        * <remarks>
        * DataType(char)
        * len(1)
        * required
        * </remarks>
        */
        public char StatusAtendimento { get; set; }

        /// <summary>
        /// Delay value limited to six digits; zero is accepted.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("TEMPO_ATRASO")]
        /**
        * <summary>
        * Propriedade do tipo int que informa o valor de TempoAtraso.
        * </summary>
        * <remarks>
        * DataType(int)
        * len(6)
        * required
        * </remarks>
        */
        public int TempoAtraso { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("INTERVALO_EXIBICAO")]
        /**
        * <summary>
        * Propriedade do tipo int que informa o valor de IntervaloExibicao.
        * </summary>
        * <remarks>
        * DataType(int)
        * len(6)
        * required
        * </remarks>
        */
        public int IntervaloExibicao { get; set; }

        /// <summary>
        /// No pattern restricts the alert type, so any single character is accepted.
        /// </summary>
        [Required]
        [Column("TIPO_ALERTA")]
        /**
        * <summary>
        * Propriedade do tipo char que informa o valor de TipoAlerta.
        * </summary>
        * <remarks>
        * DataType(char)
        * len(1)
        * required
        * </remarks>
        */
        public char TipoAlerta { get; set; }

        /// <summary>
        /// MaxLength allows up to 100 characters and permits null, since the field is not Required.
        /// </summary>
        [MaxLength(100)]
        [Column("DES_TEXTO_ALERTA")]
        /**
        * <summary>
        * Propriedade do tipo string que informa o valor de DesTextoAlerta.
        * </summary>
        * <remarks>
        * DataType(varchar)
        * len(100)
        * </remarks>
        */
        public string DesTextoAlerta { get; set; }

        #endregion Propriedades
    }

    /**
    * <summary>
    * Classe CacAlertasContatosUpdateModel
    * </summary>
    */
    public class CacAlertasContatosUpdateModel : CacAlertasContatosModel
    {
        #region Propriedades
        /**
         * <summary>
         * Propriedade que obtem o valor do identificador da entidade antes da alteração
         * </summary>
         */
        public long OriginalSequenciaAlerta { get; set; }

        #endregion Propriedades

        #region Construtores

        /**
        * <summary>
        * Construtor de CacAlertasContatosUpdateModel
        * </summary>
        *
        * <remarks>
        * Recebe como parametro a classe de dominio e copia as propriedades para
        * para o objeto a ser retornado.
        * </remarks>
        *
        * <param name="registroBase">
        * Registro que contem os valores das propriedades que irão compor o objeto.
        * <param name="registroOriginal">
        * Registro que contem os valores de identificadores antes da alteração.
        * </param>
        * </param>
        */
        public CacAlertasContatosUpdateModel(CacAlertasContatosModel registroBase,CacAlertasContatosBaseModel registroOriginal)
        {
            // The identifier before the change comes from the separate original record so the
            // update can find the row even when SequenciaAlerta itself is being changed.
            OriginalSequenciaAlerta = registroOriginal.SequenciaAlerta;
            // Every other field comes from the new data; both arguments must be non-null or this
            // constructor throws.
            SequenciaAlerta = registroBase.SequenciaAlerta;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Departamento = registroBase.Departamento;
            Vendedor = registroBase.Vendedor;
            EnviarEmailVendedor = registroBase.EnviarEmailVendedor;
            NotificarGerente = registroBase.NotificarGerente;
            EnviarEmailGerente = registroBase.EnviarEmailGerente;
            StatusAtendimento = registroBase.StatusAtendimento;
            TempoAtraso = registroBase.TempoAtraso;
            IntervaloExibicao = registroBase.IntervaloExibicao;
            TipoAlerta = registroBase.TipoAlerta;
            DesTextoAlerta = registroBase.DesTextoAlerta;
        }

        #endregion Construtores
    }

    /**
    * <summary>
    * Classe CacAlertasContatosEstruturaUpdateModel
    * </summary>
    */
    public class CacAlertasContatosEstruturaUpdateModel
    {
        #region Propriedades
        /**
         * <summary>
         * Propriedade que obtem o valor do Registro para atualizar dados da entidade
         * </summary>
         */
        public CacAlertasContatosModel NovosDadosRegistro { get; set; }
        /**
         * <summary>
         * Propriedade que obtem o valor do Identificador do registro
         * </summary>
         */
        public CacAlertasContatosBaseModel IdentificadorRegistro { get; set; }
        #endregion Propriedades
    }
}
