using System;

namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe CacAtividadeModel
     * </summary>
     */
    public class CacAtividadeModel
    {
        #region Propriedades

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
        public long? IdAtividade { get; set; }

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
         * Propriedade do tipo inteiro que informa o valor de Contato.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(12)
         * </remarks>
         */
        public long Contato { get; set; }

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
         * Propriedade do tipo string que informa o valor de Status.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public string Status { get; set; }

        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de DtaAtividade
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime? DtaAtividade { get; set; }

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
         * Propriedade do tipo DateTime que informa o valor de DtaContatoRealizado
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime? DtaContatoRealizado { get; set; }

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

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Integrado.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public string Integrado { get; set; }

        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Providencia.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int? Providencia { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de CodTentativa.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public string CodTentativa { get; set; }

        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de TipoResgate.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int? TipoResgate { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Chassi.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(20)
         * </remarks>
         */
        public string Chassi { get; set; }

        /**
         * <summary>
         * Propriedade que informa o valor de Avaliacao.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int? Avaliacao { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Placa.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(8)
         * </remarks>
         */
        public string Placa { get; set; }
        #endregion Propriedades
    }
}
