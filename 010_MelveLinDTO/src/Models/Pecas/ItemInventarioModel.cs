/*
 * Holds models for inventory items and the requests that insert them. ItemInventarioModel
 * describes one counted item: previous and current quantities and average costs, up to four
 * numbered counts each with a divergence, an adjustment quantity, and optional Boutique and
 * Terceiros variants. InserirItensInventarioRequest extends the generation filters with a list of
 * PecaCadastroInventarioModel items. The remaining classes carry a single-item insert request, its
 * visibility input and three boolean flags in InputVisiveisGeraCadastroResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ItemInventarioModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        /// <summary>
        /// Required on these double, decimal and char fields never fails, since value types cannot
        /// be null. Only the Range and MaxLength checks can reject them.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }
        [Required]
        public decimal CustoMedio { get; set; }
        [Required]
        public double QtdeAnterior { get; set; }
        [Required]
        public decimal CmedAnterior { get; set; }
        [Required]
        public decimal CustoTotAnterior { get; set; }
        [Required]
        public char Situacao { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int SeqContagem { get; set; }
        /// <summary>
        /// Counts and divergences come in four numbered pairs, Contagem1 with Divergencia1 through
        /// Contagem4 with Divergencia4, each a double.
        /// </summary>
        [Required]
        public double Contagem1 { get; set; }
        [Required]
        public double Divergencia1 { get; set; }
        [Required]
        public double Contagem2 { get; set; }
        [Required]
        public double Divergencia2 { get; set; }
        [Required]
        public double Contagem3 { get; set; }
        [Required]
        public double Divergencia3 { get; set; }
        [Required]
        public double Contagem4 { get; set; }
        [Required]
        public double Divergencia4 { get; set; }
        [Required]
        public double QtdeAjuste { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int OrdemTransacao { get; set; }
        /// <summary>
        /// From Pagina onward the numeric fields are nullable, so they may be absent, unlike the
        /// counts above.
        /// </summary>
        public int? Pagina { get; set; }
        public int? Linha { get; set; }
        public int? BrirazoContagem { get; set; }
        public double? ContagemBoutique1 { get; set; }
        public double? DivergenciaBoutique1 { get; set; }
        public double? ContagemBoutique2 { get; set; }
        public double? DivergenciaBoutique2 { get; set; }
        public double? ContagemBoutique3 { get; set; }
        public double? DivergenciaBoutique3 { get; set; }
        public double? ContagemBoutique4 { get; set; }
        public double? DivergenciaBoutique4 { get; set; }
        public double? QuantidadeBoutique { get; set; }
        public double? QtdeAnteriorBoutique { get; set; }
        public double? QtdeAjusteBoutique { get; set; }
        public decimal? CustoMedioTerceiros { get; set; }
        public decimal? CmedAnteriorTerceiros { get; set; }
        public decimal? CustoTotAnteriorTerceiros { get; set; }
        /// <summary>
        /// Unlike on the numeric fields, Required does act on these strings: null or empty fails,
        /// as does a DesItemEstoque over 90 characters.
        /// </summary>
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

    }


    #region Inserir Itens

    /// <summary>
    /// Inherits every filter of ProcurarGeraCadastroInventarioRequest and, through it, Empresa and
    /// Revenda from VisualizarGeraInventarioRequest. ListaItens carries the items themselves and is
    /// null if not set.
    /// </summary>
    public class InserirItensInventarioRequest : ProcurarGeraCadastroInventarioRequest
    {
        public List<PecaCadastroInventarioModel> ListaItens { get; set; }
    }

    #endregion


    #region Inserir Item

    public class InputVisiveisGeraCadastroRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
    }
    public class InputVisiveisGeraCadastroResult
    {
        /// <summary>
        /// Each flag is a plain bool, so any flag not set defaults to false.
        /// </summary>
        public bool BtnInserirItemEnabled { get; set; }
        public bool GroupIndustrializacaoVisible { get; set; }
        public bool ColunasBoutiqueVisible { get; set; }
    }

    public class InserirItemRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public string ItemEstoquePub { get; set; }
        /// <summary>
        /// Custo and Quantidade are nullable here, so a request can leave either out. Quantidade is
        /// an int, unlike the double quantities of the inventory models.
        /// </summary>
        public double? Custo { get; set; }
        public int? Quantidade { get; set; }
    }

    #endregion
}
