namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using System;
    using System.ComponentModel.DataAnnotations;
    #endregion

    /// <summary>
    /// Model de ultima atualizacao
    /// </summary>
    public class FatParametroUltimaAtualizacaoModel
    {

        /// <summary>
        /// Dias da última notificação
        /// </summary>
        public int? DiasNotificacao { get; set; }



        /// <summary>
        /// Data da última alteração (FAT_PARAMETRO_VERSAO > DTA_ALTERACAO)
        /// </summary>
        public DateTime? DataUltimaAlteracao { get; set; }
    }
}
