/*
 * Returns a list of complete approval records and a flag named Automatico. The list has no
 * initializer, so it stays null until it is set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class BuscaAprovadasResult
    {
        public List<GerAprovacaoCompletaModel> ListaAprovacoes { get; set; }
        public bool Automatico { get; set; }


    }
}
