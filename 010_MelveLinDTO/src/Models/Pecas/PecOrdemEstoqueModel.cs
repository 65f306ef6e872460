/*
 * Carriers for budget item pricing: item facts such as discount group and stock shortage, ICMS
 * inputs for the budget calculation, and the ICMS base, rate and amount for one budget item.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecInformacoesItemOrcamentoModel
    {
        public string GrupoDesconto { get; set; }
        public bool EmFaltaDeEstoque { get; set; }
        public char Promocao { get; set; }
    }

    public class PecDadosIcmsParaCalculoDoOrcamentoModel
    {
        /// <summary>
        /// The attribute only rejects null, which a decimal cannot be, so an omitted rate stays at
        /// its default of zero.
        /// </summary>
        [Required]
        public decimal AliquotaIcms { get; set; }
        [Required]
        public decimal IcmsRetido { get; set; }
        public char? SomaIcmsRetidoNota { get; set; }
        public decimal? AliqDiferimentoIcms { get; set; }
        public char? CalcIcmsDiferNt201305 { get; set; }
    }

    public class PecAtualizaValoresIcmsDoOrcamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int ItemEstoque { get; set; }
        public int? Ordem { get; set; }
        public decimal AliquotaIcms { get; set; }
        public decimal BaseIcms { get; set; }
        public decimal ValorIcms { get; set; }
    }
}
