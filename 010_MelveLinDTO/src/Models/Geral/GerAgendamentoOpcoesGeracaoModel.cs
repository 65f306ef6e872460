/*
 * Options for a schedule setting: help text, a free-input flag and a list of offered values.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAgendamentoOpcoesGeracaoModel
    {

        public string Ajuda { get; set; }

        public bool AceitaEntradaLivre { get; set; }

        public List<GerAgendamentoValoresModel> Valores { get; set; }

    }

}
