/*
 * Edition records for a vehicle modelo and the request and result shapes around them.
 * VeiModeloEdicaoBaseModel holds the EMPRESA and MODELO key that the edition record,
 * SelecaoEdicaoRequest and the save and delete models inherit; an edition is further told apart by
 * a one-character EDICAO and an ANO_MODELO. Selection requests narrow by AnoModelo or carry a
 * Selecionados string, with MultiplaEscolha as a plain flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloEdicaoBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("MODELO")]
        public string? Modelo { get; set; }
    }

    public class VeiModeloEdicaoModel : VeiModeloEdicaoBaseModel
    {
        [Required]
        [Column("EDICAO")]
        public char Edicao { get; set; }

        /// <summary>
        /// Prices and the validity date are nullable here, so a record can hold null rather than 0
        /// or DateTime.MinValue.
        /// </summary>
        [Column("PRECO_PUBLICO")]
        public decimal? PrecoPublico { get; set; }

        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        [Column("VAL_PINTURA_M")]
        public decimal? ValPinturaM { get; set; }

        [Column("VAL_PINTURA_P")]
        public decimal? ValPinturaP { get; set; }

        [Column("VAL_PINTURA_E")]
        public decimal? ValPinturaE { get; set; }

        [Column("DTA_VALIDADE_LISTA_VW")]
        public DateTime? DtaValidadeListaVw { get; set; }

        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        [Column("COD_FIPE")]
        public string? CodFipe { get; set; }
    }

    public class VeiModeloEdicaoDescricaoModel : VeiModeloEdicaoModel
    {
        public string? DesTipoFaturamento { get; set; }
    }

    public class SelecaoEdicaoRequest : VeiModeloEdicaoBaseModel
    {
        public int AnoModelo { get; set; }
    }

    public class SelecaoEdicao
    {
        [Column("EDICAO")]
        public char Edicao { get; set; }
        /// <summary>
        /// Plain text next to the mapped EDICAO character; it has no Column mapping.
        /// </summary>
        public string? EdicaoAnoModelo { get; set; }
    }

    public class SelRegistroEdicaoModelo
    {
        public int Empresa { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string? Selecionados { get; set; }
    }

    public class SelRegistroEdicaoUtilizandoModelo : SelRegistroEdicaoModelo
    {
        public string? Modelo { get; set; }
    }
}
