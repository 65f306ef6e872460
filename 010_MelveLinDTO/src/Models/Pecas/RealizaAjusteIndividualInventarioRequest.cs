/*
 * Extends AjustarIndividualInventarioRequest with a nullable Contato and both value groups of
 * AjustarIndividualInventarioResult, where the Modal group is named InfoAjuste.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class RealizaAjusteIndividualInventarioRequest : AjustarIndividualInventarioRequest
    {
        public Int32? Contato { get; set; }
        public VariavelDinamicaAjustarIndividual VariavelDinamica { get; set; }

        public ModalInfoAjusteModel InfoAjuste { get; set; }
    }
}
