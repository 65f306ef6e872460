/*
 * Holds the item search filters and the request for filtering items from a CSV file. In
 * FiltroItemModel, JsonIgnore keeps the string form of the industrialization list and the four
 * computed range bounds out of Newtonsoft JSON, so only the nested Range objects travel. Each
 * computed bound reads its Range and yields 0 when that Range is null. DataAnnotations allow at
 * most three industrialization entries and restrict the wildcard flag to S, N or T.
 * FiltroItemCsvModel requires user, company and Revenda, and carries the CSV content together with
 * its header and column settings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Pecas
{
    public class FiltroItemModel
    {
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int? CodigoItem { get; set; }
        public string CodigoReferenciaFabrica { get; set; }
        /// <summary>
        /// MaxLength on a collection counts entries: a list of up to three TipoIndustrializacao
        /// values passes, four fail, and null passes.
        /// </summary>
        [MaxLength(3)]
        public List<TipoIndustrializacao>? Industrializacao { get; set; }
        /// <summary>
        /// Excluded from Newtonsoft JSON in both directions, so a request body cannot set it and
        /// output omits it.
        /// </summary>
        [JsonIgnore]
        public string? IndustrializacaoString { get; set; }
        public string CodigoFabricante { get; set; } = string.Empty;
        public string DescricaoItem { get; set; } = string.Empty;
        public string Grupo { get; set; } = string.Empty;
        public string SubGrupo { get; set; } = string.Empty;
        public string Utilizacao { get; set; } = string.Empty;
        public bool FiltrarCest { get; set; }
        public bool FiltrarNcm { get; set; }
        public bool ApenasItensMovimentados { get; set; }
        public Range? IntervaloNcm { get; set; }
        /// <summary>
        /// Re-read from IntervaloNcm on each access. For {Min = 100, Max = 200} this gives 100, and
        /// with no range both bounds give 0.
        /// </summary>
        [JsonIgnore]
        public long IntervaloNcmMin => IntervaloNcm == null ? 0 : IntervaloNcm.Min;
        [JsonIgnore]
        public long IntervaloNcmMax => IntervaloNcm == null ? 0 : IntervaloNcm.Max;
        public bool IntegraBeltaroCommerce { get; set; }
        public Range? IntervaloBeltaroCommerce { get; set; }
        [JsonIgnore]
        public long IntervaloBeltaroCommerceMin => IntervaloBeltaroCommerce == null ? 0 : IntervaloBeltaroCommerce.Min;
        [JsonIgnore]
        public long IntervaloBeltaroCommerceMax => IntervaloBeltaroCommerce == null ? 0 : IntervaloBeltaroCommerce.Max;
        /// <summary>
        /// Defaults to 'T'. Validation accepts only a single S, N or T and treats null as valid.
        /// </summary>
        [RegularExpression("[SNT]", ErrorMessage = "S -> Sim; N -> Não; T -> Todos")]
        public char? FiltrarItemCoringa { get; set; } = 'T';
        public bool ListarRecon { get; set; }
        public bool FiltrarItemPlanilha { get; set; }
        public bool FiltrarListarItensSemPrefixoVolvo { get; set; }
        public bool FiltrarListarItensSemPartNumberVolvo { get; set; }
        public class Range
        {
            public long Min { get; set; }
            public long Max { get; set; }
        }
        public enum TipoIndustrializacao
        {
            Importacao = 1,
            Encomenda = 2,
            Montagem = 3
        }
    }

    public class FiltroItemCsvModel
    {
        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        public bool BlnArquivoCsvCabecalho { get; set; }
        public int IndiceColunaCsv { get; set; }
        public string? SBase64ArquivoCsv { get; set; }

        public bool BlnGerarLogAusente { get; set; }

    }
}
