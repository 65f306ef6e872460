using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Redeclares OrigemPeca, PosicaoFiscal, BaseCofins and PrecoMarkup; BaseCofins is double here
    /// but decimal on PecItemEstoque.
    /// </summary>
    public class DadosPecItemEstoque : PecItemEstoqueModel
    {
        [RegularExpression("[IN]")]
        public char? OrigemPeca { get; set; }
        public long? PosicaoFiscal { get; set; }
        public double? BaseCofins { get; set; }
        public decimal? PrecoMarkup { get; set; }
    }
}
