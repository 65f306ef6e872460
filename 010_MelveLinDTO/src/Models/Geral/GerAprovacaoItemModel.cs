/*
 * An approval item: the base key plus optional numbers, item code, discount, unit value and
 * quantity. Each added field is nullable, so it can be left unset.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoItemModel : GerAprovacaoItemBaseModel
    {

        
        public long? Contato { get; set; }

        
        public int? NroSolicitacao { get; set; }

        
        public int? NroLancamento { get; set; }

        
        public int? NroOs { get; set; }

        
        public int? NroLancamentoOs { get; set; }

        
        public int? CodItem { get; set; }
		
        
        public char? TipoServicoOs { get; set; }
		
        
        /// <summary>
        /// The discount is a double, while the unit value and the quantity are decimals.
        /// </summary>
        public double? PerDesconto { get; set; }

        
        public decimal? ValUnitario { get; set; }

        
        public decimal? Quantidade { get; set; }
    }
}
