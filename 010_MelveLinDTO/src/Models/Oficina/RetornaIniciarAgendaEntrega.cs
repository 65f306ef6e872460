using System.Collections.Generic;
using MelveLin.DTO.Models.Gerencial.Dashboard;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Reply to opening the delivery schedule of an attendance: the workshop schedule rows of the
    /// contact and the labels with the expected finish and delivery times.
    /// </summary>
    public class RetornaIniciarAgendaEntrega
    {
        public List<IniciarAgendaEntregaModel> DadosGrid { get; set; }
        public string LabelHoraEntrega { get; set; }
        public string LabelEntregaTitulo { get; set; }
        public string LabelTermino { get; set; }
    }
}
