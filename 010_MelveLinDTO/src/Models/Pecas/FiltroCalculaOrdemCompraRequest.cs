/*
 * Carries the filters for a purchase-order calculation: company and reseller ids, brand groups,
 * ABC/XYZ classes, sale and lost-sale date ranges and many bool switches. Each nullable string
 * filter (Categoria, GrupoDesconto, LoteEconomico, ClasseFabrica, FornecedorDsh) is paired with a
 * [JsonIgnore] array, so only the string is read from or written to JSON. The array must be filled
 * by other code before it is used.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Pecas
{
    public class FiltroCalculaOrdemCompraRequest
    {
        /// <summary>
        /// Because the property is a non-nullable int, an omitted value binds as 0 and still
        /// satisfies Required.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int EmpresaAplicacao { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int RevendaAplicacao { get; set; }

        public List<PecGrupoMarcaModel>? ListaGrupo { get; set; }

        public string? Categoria { get; set; }

        /// <summary>
        /// Unlike its string siblings, the category array holds ints, so whatever fills it has to
        /// parse the values.
        /// </summary>
        [JsonIgnore]
        public int[] CategoriaBD { get; set; }

        public string? GrupoDesconto { get; set; }

        [JsonIgnore]
        public string[] GrupoDescontoBD { get; set; }

        public string? LoteEconomico { get; set; }

        [JsonIgnore]
        public string[] LoteEconomicoBD { get; set; }

        public string? ClasseFabrica { get; set; }

        [JsonIgnore]
        public string[] ClasseFabricaBD { get; set; }

        public string? FornecedorDsh { get; set; }

        [JsonIgnore]
        public string[] FornecedorDshBD { get; set; }

        public string[] ClassificacaoAbc { get; set; }

        public string[] ClassificacaoXyz { get; set; }

        /// <summary>
        /// The single-character flags are plain chars, so an omitted value is '\0' rather than
        /// null.
        /// </summary>
        public char ConsiderarItensAgrupados { get; set; }

        public char TipoItem { get; set; }
        public DateTime? DtaInicialVendaPeca { get; set; }
        public DateTime? DtaFinalVendaPeca { get; set; }
        public DateTime? DtaInicialVendaPerdida { get; set; }
        public DateTime? DtaFinalVendaPerdida { get; set; }
        public bool AjustarEmbalagem { get; set; }
        public double PctAjusteEmbalagem { get; set; }
        public int RevendaEqualizador { get; set; }
        public double PctReducaoDisponivel { get; set; }
        public bool ItemReposicaoZero { get; set; }
        public bool ItemDisponivelZero { get; set; }
        public bool NaoUnicaMovimentacao { get; set; }
        public bool NaoLoteEconomico { get; set; }
        public bool NaoItemPromocao { get; set; }
        public bool ItemEstoqueDisponivel { get; set; }
        public bool ItemAlternativoEqualizacao { get; set; }
        public bool ItemAlternativoSugestao { get; set; }
        public bool PromocoesDraroro { get; set; }
    }
}
