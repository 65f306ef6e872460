using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    /// <summary>
    /// Holds the header of one Sg record and maps each property to a column through Column
    /// attributes. DescPecaRep is the only property without such an attribute.
    /// </summary>
    public class SgClaraCapaModel
    {
        [Column("NRO_SG")]
        public long NroSg { get; set; }

        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Column("TIPO_REPARO")]
        public string TipoReparo { get; set; }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("CHASSI")]
        public string Chassi { get; set; }

        [Column("COD_DEFEITO")]
        public string CodDefeito { get; set; }

        /// <summary>
        /// DtaReparo and DtaVenda are non-nullable, so unset ones read DateTime.MinValue; only
        /// DtaInstalacaoRep can be null.
        /// </summary>
        [Column("DTA_REPARO")]
        public DateTime DtaReparo { get; set; }

        [Column("QUILOMETRAGEM")]
        public long Quilometragem { get; set; }

        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Column("COMENTARIOS_SG")]
        public string ComentariosSg { get; set; }

        /// <summary>
        /// Indicador is a single char, so its default is the null character rather than a space.
        /// </summary>
        [Column("INDICADOR")]
        public char Indicador { get; set; }
        public string DescPecaRep { get; set; }

        [Column("DTA_INSTALACAO_REP")]
        public DateTime? DtaInstalacaoRep { get; set; }

        /// <summary>
        /// QuilometragemRep is a string, while Quilometragem above is a long.
        /// </summary>
        [Column("QUILOMETRAGEM_REP")]
        public string QuilometragemRep { get; set; }

        [Column("DTA_VENDA")]
        public DateTime DtaVenda { get; set; }
    }
}
