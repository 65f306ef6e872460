/*
 * PIS and COFINS values and bases for one item, all nullable Decimal, so null stays distinct from
 * zero.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class TotalImpostoItemModel
    {
        public Decimal? ValPis { get; set; }
        
        public Decimal? ValCofins { get; set; }
        
        public Decimal? BasePis { get; set; }
        
        public Decimal? BaseCofins { get; set; }
    }
}
