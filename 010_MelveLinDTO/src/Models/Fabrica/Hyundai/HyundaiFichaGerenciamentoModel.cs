/*
 * Holds a Hyundai management sheet: a solved flag, the names of the people responsible, several
 * dates kept as strings, and two lists of boolean checks.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class HyundaiFichaGerenciamentoModel
    {
        public bool ProblemaSolucionado { get; set; }
        public string ResponsavelQualidade { get; set; }
        public string ResponsavelTecnico { get; set; }
        /// <summary>
        /// Dates here are strings, so this type enforces no date format.
        /// </summary>
        public string DataTecnico { get; set; }
        public string DataContatoUm { get; set; }
        public string DataContatoDois { get; set; }
        public string DataFinal { get; set; }
        /// <summary>
        /// Neither boolean list has a fixed length, and both stay null unless assigned.
        /// </summary>
        public List<bool> PreEntrega { get; set; }
        public List<bool> Entrega { get; set; }
        public string DataAssinaturaCon { get; set; }

    }
}
