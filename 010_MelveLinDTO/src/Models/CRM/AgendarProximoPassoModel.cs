using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe AgendarProximoPassoModel
     * </summary>
     */
    public class AgendarProximoPassoModel
    {
        #region Propriedades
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

        /**
         * <summary>
         * Propriedade do tipo long que informa o valor de Contato.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(12)
         * </remarks>
         */
        public long Contato { get; set; }

        /**
         * <summary>
         * Propriedade do tipo long que informa o valor de Ficha.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(12)
         * </remarks>
         */
        public long Ficha { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Atividade.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public string Atividade { get; set; }

        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de DtaContatoAgendado
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime? DtaContatoAgendado { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Observacao.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(2000)
         * </remarks>
         */
        public string Observacao { get; set; }
        #endregion Propriedades
    }
}
