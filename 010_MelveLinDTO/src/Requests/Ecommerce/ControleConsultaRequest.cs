/*
 * Lists optional filters over columns of the PIC alias, each tied to its column by
 * SQLPaginacaoFiltro; every property is nullable or a string, so any of them can be left unset.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Ecommerce
{
    public class ControleConsultaRequest
    {

        [SQLPaginacaoFiltro("PIC.ID_INTCONTROLE")]
        public long? IdIntcontrole { get; set; }

        /// <summary>
        /// DataInicial and DataFinal name the same column and differ only by property name;
        /// DataProcInicial and DataProcFinal do the same for PIC.DTA_ULTIMO_PROCESSAMENTO.
        /// </summary>
        [SQLPaginacaoFiltro("PIC.DTA_REGISTRO")]
        public DateTime? DataInicial { get; set; }

        [SQLPaginacaoFiltro("PIC.DTA_REGISTRO")]
        public DateTime? DataFinal { get; set; }

        [SQLPaginacaoFiltro("PIC.DTA_ULTIMO_PROCESSAMENTO")]
        public DateTime? DataProcInicial { get; set; }

        [SQLPaginacaoFiltro("PIC.DTA_ULTIMO_PROCESSAMENTO")]
        public DateTime? DataProcFinal { get; set; }

        [SQLPaginacaoFiltro("PIC.STATUS")]
        public int? Status { get; set; }

        [SQLPaginacaoFiltro("PIC.ID_CANONICAL")]
        public int? IdCanonical { get; set; }

        [MaxLength(100)]
        [SQLPaginacaoFiltro("PIC.ID_ENTIDADE")]
        public string IdEntidade { get; set; }

        /// <summary>
        /// SQLPaginacaoFiltroAttribute is the same attribute as SQLPaginacaoFiltro, because C# lets
        /// the Attribute suffix be dropped.
        /// </summary>
        [SQLPaginacaoFiltroAttribute("PIC.ID_INTEGRACAO")]
        public int? IdIntegracao { get; set; }

        [MaxLength(1)]
        [SQLPaginacaoFiltroAttribute("PIC.ACK_ENVIADO")]
        public string AckEnviado { get; set; }

        [SQLPaginacaoFiltroAttribute("PIC.MESSAGE_ID")]
        public string MessageId { get; set; }

        [MaxLength(1)]
        [SQLPaginacaoFiltroAttribute("PIC.DIRECAO")]
        public string Direcao { get; set; }
    }
}
