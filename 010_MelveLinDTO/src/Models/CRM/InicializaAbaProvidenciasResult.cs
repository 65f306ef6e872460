using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Row shown on the follow-up actions tab. Validation attributes apply only where model
    /// validation runs on this type.
    /// </summary>
    public class InicializaAbaProvidenciasResult
    {

        #region Providencia
        /// <summary>
        /// CAC_PROVIDENCIA.PROVIDENCIA
        /// </summary>
        [Required]
        [Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("PROVIDENCIA")]
        public long Providencia { get; set; }

        #endregion
        #region VlrNegociado
        /// <summary>
        /// CAC_PROVIDENCIA.VLR_NEGOCIADO
        /// </summary>
        [Column("VLR_NEGOCIADO")]
        public decimal? VlrNegociado { get; set; }
        #endregion
        #region DtaProvidencia
        /// <summary>
        /// CAC_PROVIDENCIA.DTA_PROVIDENCIA
        /// </summary>
        [Required]
        [Column("DTA_PROVIDENCIA")]
        public DateTime DtaProvidencia { get; set; }
        #endregion
        #region Temperatura
        /// <summary>
        /// Coluna DES_SIT_CLASSIFICACAO. Carregada usando join de CAC_PROVIDENCIA com CAC_SIT_CLASSIFICACAO
        /// <br>CAC_PROVIDENCIA.SITUACAO_CLASSIFICACAO</br>
        /// </summary>
        public string? Temperatura { get; set; }
        #endregion
        #region Situacao
        /// <summary>
        /// Coluna DESCRICAO_SITUACAO. Carregada usando join de CAC_PROVIDENCIA com CAC_SITUACAO
        /// <br>CAC_PROVIDENCIA.SITUACAO</br>
        /// </summary>
        public string? Situacao { get; set; }
        #endregion
        #region StatusContato
        /// <summary>
        /// Coluna DESCRICAO. Carregada usando join de CAC_PROVIDENCIA com CAC_STATUS_CONTATO
        /// <br>CAC_PROVIDENCIA.STATUS_CONTATO</br>
        /// </summary>
        public int? StatusContato { get; set; }
        #endregion
        #region NomeUsuarioEncaminhado
        /// <summary>
        /// Coluna NOME_USUARIO. Carregada usando join de CAC_PROVIDENCIA com CAC_USUARIO
        /// <br>CAC_PROVIDENCIA.USUARIO_ENCAMINHADO</br>
        /// </summary>
        public string? NomeUsuarioEncaminhado { get; set; }
        #endregion
        #region NomeUsuario
        /// <summary>
        /// Coluna NOME_USUARIO. Carregada usando join de CAC_PROVIDENCIA com CAC_USUARIO
        /// <br>CAC_PROVIDENCIA.USUARIO</br>
        /// </summary>
        public string? NomeUsuario { get; set; }
        #endregion
        #region Reclamacao
        /// <summary>
        /// CAC_PROVIDENCIA.RECLAMACAO
        /// </summary>
        [Column("RECLAMACAO")]
        public char? Reclamacao { get; set; }
        #endregion
        #region DesProvidencia
        /// <summary>
        /// CAC_PROVIDENCIA.DES_PROVIDENCIA
        /// </summary>
        [Column("DES_PROVIDENCIA")]
        public string DesProvidencia { get; set; }
        #endregion
    }
}
