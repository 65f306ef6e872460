/*
 * Groups stage models under an Etapa label and totals the steps across all of them.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class CheckListConsultorModel
    {
        public string? Etapa {  get; set; }
        public List<CheckListConsultorEtapaModel> Etapas { get; set; }

        public int QtdEatapasPassos
        {
            get 
            {
                // Sums each stage's QtdPassos: stages with 3 and 2 steps give 5, and an empty list
                // gives 0.
                int qtd = 0;
                foreach(var etapa in Etapas)
                {
                    qtd += etapa.QtdPassos;
                }
                return qtd; 
            }
        }

        public CheckListConsultorModel()
        {
            this.Etapas = new List<CheckListConsultorEtapaModel>();   
        }

    }
}
