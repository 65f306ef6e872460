using System;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe CacCampanhaAtendimentoClienteModel
    * </summary>
    */
    public class CacCampanhaAtendimentoClienteModel
    {
        #region Propriedades


        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Contato.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(12)
         * </remarks>
         */
        public string Contato { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Campanha.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(40)
         * </remarks>
         */
        public string Campanha { get; set; }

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

        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de DataValidadeIni.
         * </summary>
         * <remarks>
         * DataType(DateTime)
         * </remarks>
         */
        public DateTime DataValidadeIni { get; set; }

        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de DataValidadeFim.
         * </summary>
         * <remarks>
         * DataType(DateTime)
         * </remarks>
         */
        public DateTime DataValidadeFim { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Tipo.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(20)
         * </remarks>
         */
        public string Tipo { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de Destino.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(20)
         * </remarks>
         */
        public string Destino { get; set; }

        /**
         * <summary>
         * Propriedade do tipo char que informa o valor de Recebeu.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public char? Recebeu { get; set; }


        /**
         * <summary>
         * Propriedade do tipo char que informa o valor de NaoRecebeu.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public char? NaoRecebeu { get; set; }


        #endregion
    }
}
