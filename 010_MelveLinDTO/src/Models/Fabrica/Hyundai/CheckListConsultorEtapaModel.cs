/*
 * Groups a list of step models under an optional SubEtapa label and reports how many steps it
 * holds.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class CheckListConsultorEtapaModel
    {
        public string? SubEtapa { get; set; }
        public List<CheckListConsultorPassoModel> Passos { get; set; }
        public int QtdPassos
        {
            // Counts Passos live on each read, so it throws if Passos is set to null.
            get { return this.Passos.Count; }
        }

        public CheckListConsultorEtapaModel()
        {
            this.Passos = new List<CheckListConsultorPassoModel>();
        }
    }
}
