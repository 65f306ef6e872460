using System;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe ReagendarAtividadeModel
     * </summary>
     */
    public class ReagendarAtividadeModel 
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
         * Propriedade do tipo long que informa o valor de IdAtividade.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(6)
         * </remarks>
         */
        public long IdAtividade { get; set; }

        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de NovaDtaAgendamento
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime NovaDtaAgendamento { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Descricao.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(2000)
         * </remarks>
         */
        public string Descricao { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de DescricaoNovoAgendamento.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(2000)
         * </remarks>
         */
        public string DescricaoNovoAgendamento { get; set; }
        #endregion Propriedades



    }
}
