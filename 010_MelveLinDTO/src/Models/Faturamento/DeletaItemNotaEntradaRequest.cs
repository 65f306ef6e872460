/*
 * Carries a FatMovimentoItemBaseModel item, a CkbUsarEsteVlrFrete nullable char and a
 * PerguntaDeletar string.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class DeletaItemNotaEntradaRequest
    {


        public char? CkbUsarEsteVlrFrete { get; set; }

        public FatMovimentoItemBaseModel Item { get; set; }
        
        public String? PerguntaDeletar { get; set; }

    }
}
