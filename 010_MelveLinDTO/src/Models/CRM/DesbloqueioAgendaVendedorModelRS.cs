using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
   /**
     * <summary>
     * Classe Response de DesbloqueioAgendaVendedorModelRS
     * </summary>
     */
    public class DesbloqueioAgendaVendedorModelRS
    {
        #region Propriedades

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de NomeVendedor.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string NomeVendedor { get; set; }

        /**
         * <summary>
         * Propriedade do tipo datetime que informa o valor de DtaAtividade.
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime DtaAtividade { get; set; }

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de Atividade.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string Atividade { get; set; }

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de ComentarioAgenda.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string ComentarioAgenda { get; set; }

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de Ficha.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string Ficha { get; set; }

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de Contato.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string Contato { get; set; }

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de NomeCliente.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string NomeCliente { get; set; }

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de DesModelo.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string DesModelo { get; set; }

        /**
         * <summary>
         * Propriedade do tipo varchar que informa o valor de Potencial.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * </remarks>
         */
        public string Potencial { get; set; }

        /**
         * <summary>
         * Propriedade do tipo datetime que informa o valor de DtaAgendamento.
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime DtaAgendamento { get; set; }
        #endregion Propriedades
    }
}
