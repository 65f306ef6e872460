/*
 * Builds a checklist header from a save request, while the parameterless constructor leaves an
 * empty instance to be filled property by property.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaChecklistBaseModel
    {
        public int IdCheckBase { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public int NroOs { get; set; }
        public int TecnicoResponsavel { get; set; }
        public DateTime DtaChecklist { get; set; }
        public string? ObservacaoGeral { get; set; }

        public ScaChecklistBaseModel() { }

        public ScaChecklistBaseModel(ScaChecklistSalvarRequest checklist)
        {
            // A missing IdCheckBase becomes 0.
            IdCheckBase = checklist.IdCheckBase.HasValue ? checklist.IdCheckBase.Value : 0;
            Empresa = checklist.Empresa;
            Revenda = checklist.Revenda;
            NroOs = checklist.NroOs;
            TecnicoResponsavel = (int) checklist.TecnicoResponsavel;
            // The date comes from the local clock when the object is built, not from the request.
            DtaChecklist = DateTime.Now;
            ObservacaoGeral = checklist.Observacao;
        }
    }
}
