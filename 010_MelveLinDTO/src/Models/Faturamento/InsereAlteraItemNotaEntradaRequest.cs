/*
 * Bundles a FatMovimentoItemEntradaModel item with the note's VariaveisDinamicasItemNota and a
 * nullable PerguntaItemStatusExcluido string.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class InsereAlteraItemNotaEntradaRequest 
    {
       
        public FatMovimentoItemEntradaModel Item { get; set; }
        public VariaveisDinamicasItemNota VariaveisDinamicas { get; set; }

        public String? PerguntaItemStatusExcluido { get; set; }

    }
}
