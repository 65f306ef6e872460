/*
 * Price policy data. Each PoliticaPrecoModel describes one policy, and FormacaoDePrecoModel
 * gathers a list of them with the selected one and whether choosing is allowed.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
   public class AuxModel
   {
      public string aux { get; set; } //Campo auxiliar para retorno com descrição de códigos
      public double? value { get; set; } //Campo auxiliar para retorno com descrição de códigos
   }
   public class PoliticaPrecoModel
   {
      /// <summary>
      /// Range accepts 0 through 4 inclusive, and null passes because Range does not test null.
      /// </summary>
      [Range(0, 4)]
      public int? CodigoPolitica { get; set; }
      public double? PercentualSobrePrecoPublico { get; set; }
      public double? PercentualSobrePrecoGarantia { get; set; }
      public string DescricaoPoliticaPreco { get; set; }
   }
   public class FormacaoDePrecoModel
   {
      public List<PoliticaPrecoModel> PoliticasDePreco { get; set; }
      public bool AceitaEscolherPolitica { get; set; }
      /// <summary>
      /// Non-nullable, so it reads 0 when not set.
      /// </summary>
      public int PoliticaSelecionada { get; set; }
   }
}
