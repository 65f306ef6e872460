/*
 * Carries the search filters for a part lookup, checked through DataAnnotations. ConfiguracaoBase,
 * TipoPesquisa and TipoTransacao are required, and most text filters have length caps. Properties
 * marked MergeObject hold nested filter objects instead of scalar values.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.Model;
using MelveLin.DTO.Requests.Tordavo;

namespace MelveLin.DTO.Models.Pecas
{
    public class FiltroSelPecaPaiModel
    {
        [Required]
        [MergeObject]
        public IdentificadorBaseAtendimentoModel ConfiguracaoBase { get; set; }

        public long? Contato { get; set; }

        /// <summary>
        /// MaxLength counts characters and passes null, so any capped text filter may be omitted.
        /// </summary>
        [MaxLength(400)]
        public string TextoPesquisa { get; set; }

        [MaxLength(20)]
        public string CodigoItemParcial { get; set; }

        [MaxLength(15)]
        public string CodigoEanGtin { get; set; }

        [MaxLength(90)]
        public string DescricaoItemParcial { get; set; }

        [MaxLength(400)]
        public string UtilizacaoItemParcial { get; set; }

        /// <summary>
        /// These are plain strings that carry several selections, unlike ListaIdProdutosTordavo,
        /// which is a real list.
        /// </summary>
        public string GruposPecas { get; set; }

        public string Marcas { get; set; }
        public string ListaFornecedoresDSH { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only a single I, M, F or E
        /// passes. That attribute lets null or empty through, and Required then rejects them.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[IMFE]", ErrorMessage = "Use I - Início, M - Meio, F - Final ou E - Exato")]
        [Required]
        public string TipoPesquisa { get; set; }

        public string ClasseFabrica { get; set; }

        /// <summary>
        /// Nullable filters such as Contato, CodigoEstoque, CodigoDepartamento and
        /// DataProcessamento stay null when not sent, which keeps "absent" apart from zero.
        /// </summary>
        public int? CodigoEstoque { get; set; }

        /// <summary>
        /// Limited to three characters and must be non-empty, but unlike TipoPesquisa no set of
        /// allowed codes is enforced here.
        /// </summary>
        [MaxLength(3)]
        [Required]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Each bool flag in this group reads false when it is missing from the request.
        /// </summary>
        public bool RetiraPrecoMarkup { get; set; }

        public bool RecallLANRERIA { get; set; }

        public bool DisponibilidadeCatalogo { get; set; }

        public bool Movimentados { get; set; }

        public bool Consultados { get; set; }

        public bool SomenteDisponiveis { get; set; }        

        [MergeObject]
        public PoliticaPrecoModel PoliticaPreco { get; set; }

        public int? CodigoDepartamento { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public List<string> ListaIdProdutosTordavo { get; set; }

        [MergeObject]
        public FraBeltaroProdutosDadosVeiculoBase FiltroCatalogo { get; set; }

        [MergeObject]
        public FraBeltaroVinculoProdutosCatalogo VinculoCatalogo { get; set; }

        public int? IdLocalOperacaoCws { get; set; }
        public int? IdClienteCws { get; set; }
        public string CodigoReferenciaFabrica { get; set; }
    }
}
