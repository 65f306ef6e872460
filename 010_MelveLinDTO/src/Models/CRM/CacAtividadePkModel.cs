using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Key columns shared by activity models; subclasses inherit these Column mappings.
    /// </summary>
    public class CacAtividadePkModel
    {
        /// <summary>
        /// Non-nullable here, unlike CacAtividadeModel, so every key carries an activity id, with 0
        /// when none is given.
        /// </summary>
        [Column("ID_ATIVIDADE")]
        /**
         * <summary>
         * Propriedade do tipo inteiro que informa o valor de IdAtividade.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(6)
         * primary key (parte-1)
         * </remarks>
         */
        public long IdAtividade { get; set; }

        [Column("EMPRESA")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Empresa.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * primary key (parte-2)
         * </remarks>
         */
        public int Empresa { get; set; }

        [Column("REVENDA")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Revenda.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int Revenda { get; set; }

        [Column("CONTATO")]
        /**
         * <summary>
         * Propriedade do tipo inteiro que informa o valor de Contato.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(12)
         * </remarks>
         */
        public long Contato { get; set; }

        /// <summary>
        /// Ficha and Contato are twelve-digit longs and are mapped for lookup though not marked as
        /// key parts.
        /// </summary>
        [Column("FICHA")]
        /**
         * <summary>
         * Propriedade do tipo inteiro que informa o valor de Ficha.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(12)
         * </remarks>
         */
        public long Ficha { get; set; }


    }
}
