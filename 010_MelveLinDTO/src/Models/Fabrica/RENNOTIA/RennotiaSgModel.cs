/*
 * Data shapes for the solicitations in this namespace. They cover a query request with optional
 * date filters and a detailed row model whose column-tagged properties carry digit-limit
 * validation. There are also two models for SGZerada records and an id/description pair for a
 * fixed status list. None of the classes hold logic: callers fill and read the properties. The
 * validation attributes take effect only when a DataAnnotations validator runs over an instance.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// No validation attributes, so any values pass. TipoData, DataInicial and DataFinal are
    /// nullable and stay null when not sent, while Empresa, Revenda, Usuario and Status default to
    /// 0.
    /// </summary>
    public class ConsultaRENNOTIASolicitacaoGarantiaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int? TipoData { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public int Status { get; set; }
        public string RevendasSelecionadas { get; set; }
    }

    /// <summary>
    /// Empresa and Revenda have no column name or validation. NroOs, TipoRegistro, CodRelPcServ and
    /// Contador are non-nullable ints, so an absent value arrives as 0 and passes both Required and
    /// the lower Range bound. The upper bounds reject, for example, 10000000 for NroOs or 10 for
    /// TipoRegistro. StatusItem and MotivoRecusa are limited to 3 and 80 characters, and null
    /// passes both limits. VlrSg is decimal while the other amounts are double, so comparing or
    /// summing across them needs an explicit cast.
    /// </summary>
    public class InformacoesSGModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        /// <summary>
        /// NRO_OS, INTEGER, required, max length 7
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// TIPO_REGISTRO, INTEGER, required, max length 1
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("TIPO_REGISTRO")]
        public int TipoRegistro { get; set; }

        /// <summary>
        /// COD_REL_PC_SERV, INTEGER, required, max length 7
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("COD_REL_PC_SERV")]
        public int CodRelPcServ { get; set; }

        /// <summary>
        /// CONTADOR, INTEGER, required, max length 5
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        /// <summary>
        /// DTA_REMESSA, DATE
        /// </summary>
        [Column("DTA_REMESSA")]
        public DateTime? DtaRemessa { get; set; }

        /// <summary>
        /// NUMERO_SG, INTEGER
        /// </summary>
        [Column("NUMERO_SG")]
        public int? NumeroSg { get; set; }

        /// <summary>
        /// STATUS, CHARACTER
        /// </summary>
        [Column("STATUS")]
        public char? Status { get; set; }

        /// <summary>
        /// VLR_SG, NUMERIC(17,2)
        /// </summary>
        [Column("VLR_SG")]
        public decimal? VlrSg { get; set; }

        /// <summary>
        /// DTA_BAIXA, DATE
        /// </summary>
        [Column("DTA_BAIXA")]
        public DateTime? DtaBaixa { get; set; }

        /// <summary>
        /// NAO_ENVIADO, CHARACTER
        /// </summary>
        [Column("NAO_ENVIADO")]
        public char? NaoEnviado { get; set; }

        /// <summary>
        /// STATUS_ITEM, VARCHAR(3)
        /// </summary>
        [MaxLength(3)]
        [Column("STATUS_ITEM")]
        public string StatusItem { get; set; }

        /// <summary>
        /// DTA_ENVIO, DATE
        /// </summary>
        [Column("DTA_ENVIO")]
        public DateTime? DtaEnvio { get; set; }

        /// <summary>
        /// DTA_RECEB, DATE
        /// </summary>
        [Column("DTA_RECEB")]
        public DateTime? DtaReceb { get; set; }

        /// <summary>
        /// DTA_RECONSI_ENVIO, DATE
        /// </summary>
        [Column("DTA_RECONSI_ENVIO")]
        public DateTime? DtaReconsiEnvio { get; set; }

        /// <summary>
        /// DTA_RECEB_RECOENV, DATE
        /// </summary>
        [Column("DTA_RECEB_RECOENV")]
        public DateTime? DtaRecebRecoenv { get; set; }

        /// <summary>
        /// DTA_PREV_LIBER, DATE
        /// </summary>
        [Column("DTA_PREV_LIBER")]
        public DateTime? DtaPrevLiber { get; set; }

        /// <summary>
        /// VLR_MAX, DOUBLE PRECISION(17,2)
        /// </summary>
        [Column("VLR_MAX")]
        public double? VlrMax { get; set; }

        /// <summary>
        /// VLR_TOT, DOUBLE PRECISION(17,2)
        /// </summary>
        [Column("VLR_TOT")]
        public double? VlrTot { get; set; }

        /// <summary>
        /// MOTIVO_RECUSA, VARCHAR(80)
        /// </summary>
        [MaxLength(80)]
        [Column("MOTIVO_RECUSA")]
        public string MotivoRecusa { get; set; }

        /// <summary>
        /// VLR_LIBERADO, DOUBLE PRECISION(17,2)
        /// </summary>
        [Column("VLR_LIBERADO")]
        public double? VlrLiberado { get; set; }

        /// <summary>
        /// VLR_RECUSADO, DOUBLE PRECISION(17,2)
        /// </summary>
        [Column("VLR_RECUSADO")]
        public double? VlrRecusado { get; set; }

        /// <summary>
        /// DTA_ABERTURA, DATE
        /// </summary>
        [Column("DTA_ABERTURA")]
        public DateTime? DtaAbertura { get; set; }

        /// <summary>
        /// VLR_CUSTO_ADIC, DOUBLE PRECISION(17,2)
        /// </summary>
        [Column("VLR_CUSTO_ADIC")]
        public double? VlrCustoAdic { get; set; }

        /// <summary>
        /// VLR_CUSTO_ADIC_AD, DOUBLE PRECISION(17,2)
        /// </summary>
        [Column("VLR_CUSTO_ADIC_AD")]
        public double? VlrCustoAdicAd { get; set; }

        /// <summary>
        /// VlrItem, VlrServico, NumeroNotaFiscal and DtaEntradaSaida carry no column name, unlike
        /// the properties above.
        /// </summary>
        public decimal? VlrItem { get; set; }
        public decimal? VlrServico { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaEntradaSaida { get; set; }
    }

    /// <summary>
    /// TotalPecas and TotalMobra are non-nullable decimals that default to 0, while
    /// NumeroNotaFiscal is nullable and stays null if not set.
    /// </summary>
    public class IncluiSGZeradaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        public int NroOs { get; set; }
        public decimal TotalPecas { get; set; }
        public decimal TotalMobra { get; set; }
    }

    /// <summary>
    /// Remessa and Baixa each have separate Pecas, Mobra and Total values. Nothing here derives a
    /// total from its parts, so the code that fills the object sets each one itself.
    /// </summary>
    public class SGZeradaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DataGeral { get; set; }
        public int NumeroSG { get; set; }
        public int NumeroOS { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        public DateTime? DataRemessa { get; set; }
        public decimal ValorPecasRemessa { get; set; }
        public decimal ValorMobraRemessa { get; set; }
        public string Reconsideracao { get; set; }
        public decimal ValorTotalRemessa { get; set; }
        public decimal ValorPecasBaixa { get; set; }
        public decimal ValorMobraBaixa { get; set; }
        public decimal ValorTotalBaixa { get; set; }
        public DateTime? DataBaixa { get; set; }
        public decimal ValorPecasMaior { get; set; }
        public decimal ValorPecasMenor { get; set; }
        public decimal ValorMobraMaior { get; set; }
        public decimal ValorMobraMenor { get; set; }
        public decimal Adiantamento { get; set; }
        /// <summary>
        /// Text fields kept alongside DataRemessa and DataBaixa. Nothing here fills them from those
        /// dates, so they are set independently.
        /// </summary>
        public string FormataDataRemessa { get; set; }
        public string FormataDataBaixa { get; set; }

    }

    /// <summary>
    /// Id/description pair for each entry of a fixed status list.
    /// </summary>
    public class ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
