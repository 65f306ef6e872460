using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe CacCampanhaModel
    * </summary>
    */
    public class CacCampanhaModel
    {
        #region Propriedades

        /// <summary>
        /// Company and campaign are plain ints with no Range, so any value is accepted here.
        /// </summary>
        [Column("EMPRESA")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Empresa.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int Empresa { get; set; }

        [Column("CAMPANHA")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Campanha.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int Campanha { get; set; }

        /// <summary>
        /// Only the description has a length check; the limit of 40 matches the column.
        /// </summary>
        [Column("DES_CAMPANHA")]
        [MaxLength(40, ErrorMessage = "Descrição da Campanha deve conter no máximo 40 caracteres.")]
        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de DesCampanha.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(40)
         * </remarks>
         */
        public string DesCampanha { get; set; }

        /// <summary>
        /// Type and Destino are non-nullable chars with no allowed-value pattern; an omitted value
        /// binds as the null character.
        /// </summary>
        [Column("TIPO")]
        /**
         * <summary>
         * Propriedade do tipo char que informa o valor de Tipo.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public char Tipo { get; set; }


        /// <summary>
        /// Both validity dates are required by type; nothing here checks that the start date falls
        /// on or before the end date.
        /// </summary>
        [Column("DTA_VALIDADE_INI")]
        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de Dta_Validade_Ini.
         * </summary>
         * <remarks>
         * DataType(DateTime)
         * </remarks>
         */
        public DateTime Dta_Validade_Ini { get; set; }

        [Column("DTA_VALIDADE_FIM")]
        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de Dta_Validade_Fim.
         * </summary>
         * <remarks>
         * DataType(DateTime)
         * </remarks>
         */
        public DateTime Dta_Validade_Fim { get; set; }

        /// <summary>
        /// Nullable and unbounded; null means no verification interval was set.
        /// </summary>
        [Column("INTERVALO_VERIFICACAO")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de IntervaloVerificacao.
         * </summary>
         * <remarks>
         * DataType(int)
         * </remarks>
         */
        public int? IntervaloVerificacao { get; set; }

        /// <summary>
        /// Single-character destination code with no allowed-value check.
        /// </summary>
        [Column("DESTINO")]
        /**
         * <summary>
         * Propriedade do tipo char que informa o valor de Destino.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public char Destino { get; set; }

        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Questionario.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        [Column("QUESTIONARIO")]
        public int? Questionario { get; set; }

        #endregion
    }
}
