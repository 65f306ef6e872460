using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Model para validações para a tabela CRM.CAC_PROVIDENCIA
    /// </summary>
    public class CacProvidenciaColumnModel
    {
        #region Chave primaria
        #region Empresa
        /// <summary>
        /// CAC_PROVIDENCIA.EMPRESA
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        #endregion
        #region Revenda
        /// <summary>
        /// CAC_PROVIDENCIA.REVENDA
        /// </summary>
        [Column("REVENDA")]
        public int Revenda { get; set; }
        #endregion
        #region Contato
        /// <summary>
        /// CAC_PROVIDENCIA.CONTATO
        /// </summary>
        [Column("CONTATO")]
        public long Contato { get; set; }
        #endregion
        #region Providencia
        /// <summary>
        /// CAC_PROVIDENCIA.PROVIDENCIA
        /// </summary>
        [Column("PROVIDENCIA")]
        public long Providencia { get; set; }
        #endregion
        #endregion Chave primaria
        #region Usuario
        /// <summary>
        /// CAC_PROVIDENCIA.USUARIO
        /// </summary>
        [Column("USUARIO")]
        public int Usuario { get; set; }

        #endregion
        #region FormaContato
        /// <summary>
        /// CAC_PROVIDENCIA.FORMA_CONTATO
        /// </summary>
        [Column("FORMA_CONTATO")]
        public int FormaContato { get; set; }
        #endregion
        #region SubTipoProvidencia
        /// <summary>
        /// CAC_PROVIDENCIA.SUB_TIPO_PROVIDENCIA
        /// </summary>
        [Column("SUB_TIPO_PROVIDENCIA")]
        public char SubTipoProvidencia { get; set; }
        #endregion
        #region AtivoPassivo
        /// <summary>
        /// CAC_PROVIDENCIA.ATIVO_PASSIVO
        /// </summary>
        [Column("ATIVO_PASSIVO")]
        public char AtivoPassivo { get; set; }
        #endregion
        #region UsuarioEncaminhado
        /// <summary>
        /// CAC_PROVIDENCIA.USUARIO_ENCAMINHADO
        /// </summary>
        [Column("USUARIO_ENCAMINHADO")]
        public int UsuarioEncaminhado { get; set; }
        #endregion
        #region TipoProvidencia
        /// <summary>
        /// CAC_PROVIDENCIA.TIPO_PROVIDENCIA
        /// </summary>
        [Column("TIPO_PROVIDENCIA")]
        public char TipoProvidencia { get; set; }
        #endregion
        #region AgendaTipoProv
        /// <summary>
        /// CAC_PROVIDENCIA.AGENDA_TIPO_PROV
        /// </summary>
        [Column("AGENDA_TIPO_PROV")]
        public char? AgendaTipoProv { get; set; }
        #endregion
        #region DtaProvidencia
        /// <summary>
        /// CAC_PROVIDENCIA.DTA_PROVIDENCIA
        /// </summary>
        [Column("DTA_PROVIDENCIA")]
        public DateTime DtaProvidencia { get; set; }
        #endregion
        #region DesProvidencia
        /// <summary>
        /// CAC_PROVIDENCIA.DES_PROVIDENCIA
        /// </summary>
        [Column("DES_PROVIDENCIA")]
        public string DesProvidencia { get; set; }
        #endregion
        #region PossibilidadeFechar
        /// <summary>
        /// CAC_PROVIDENCIA.POSSIBILIDADE_FECHAR
        /// </summary>
        [Column("POSSIBILIDADE_FECHAR")]
        public int PossibilidadeFechar { get; set; }
        #endregion
        #region Motivo
        /// <summary>
        /// CAC_PROVIDENCIA.MOTIVO
        /// </summary>
        [Column("MOTIVO")]
        public int? Motivo { get; set; }
        #endregion
        #region Concessionaria
        /// <summary>
        /// CAC_PROVIDENCIA.CONCESSIONARIA
        /// </summary>
        [Column("CONCESSIONARIA")]
        public string Concessionaria { get; set; }
        #endregion
        #region VlrNegociado
        /// <summary>
        /// CAC_PROVIDENCIA.VLR_NEGOCIADO
        /// </summary>
        [Column("VLR_NEGOCIADO")]
        public double? VlrNegociado { get; set; }
        #endregion
        #region TipoAtendimento
        /// <summary>
        /// CAC_PROVIDENCIA.TIPO_ATENDIMENTO
        /// </summary>
        [Column("TIPO_ATENDIMENTO")]
        public int? TipoAtendimento { get; set; }
        #endregion
        #region ProvidenciaEncerrada
        /// <summary>
        /// CAC_PROVIDENCIA.PROVIDENCIA_ENCERRADA
        /// </summary>
        [Column("PROVIDENCIA_ENCERRADA")]
        public char? ProvidenciaEncerrada { get; set; }
        #endregion
        #region Reclamacao
        /// <summary>
        /// CAC_PROVIDENCIA.RECLAMACAO
        /// </summary>
        [Column("RECLAMACAO")]
        public char? Reclamacao { get; set; }
        #endregion
        #region Cliente
        /// <summary>
        /// CAC_PROVIDENCIA.CLIENTE
        /// </summary>
        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        #endregion
        #region ContatoCliente
        /// <summary>
        /// CAC_PROVIDENCIA.CONTATO_CLIENTE
        /// </summary>
        [Column("CONTATO_CLIENTE")]
        public long? ContatoCliente { get; set; }

        #endregion
        #region DtaNovoContato
        /// <summary>
        /// CAC_PROVIDENCIA.DTA_NOVO_CONTATO
        /// </summary>
        [Column("DTA_NOVO_CONTATO")]
        public DateTime? DtaNovoContato { get; set; }
        #endregion

    }
}
