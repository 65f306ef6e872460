/*
 * Carries a request to insert a selected part. It holds the active filter, the chosen item, its
 * order number, the price choice, an optional price policy and department, transfer entries and a
 * providence quantity.
 */
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiInsereItemModel
    {   
        public FiltroSelPecaPaiModel Filtro { get; set; }
        public SelPecaPaiModel ItemSelecionado { get; set; }
        public int NumeroDeOrdem { get; set; }
        public int PrecoAConsiderar { get; set; }
        public int? PoliticaPreco { get; set; }
        public int? Departamento { get; set; }  
        public List<RevendaTransfSimplificadaModel> TransferenciaSimplificada { get; set; }
        public double? QuantidadeProvidencia { get; set; }
    }
}
