/*
 * Defines two types. The first holds three optional strings and a visibility flag.
 * CarregarManutencao combines a label, the MntDadosGeraisParametrosAux settings and one instance
 * of the first type, and both MntDadosGeraisRequest and MntOutrasInfosRequest hold it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class MntDadosGeraisContatoLivreDebito
    {
        public string? ContatoLivreDeDebitoHint { get; set; }

        public string? ContatoLivreDeDebitoTitulo { get; set; }

        public string? ContatoLivreDeDebitoTexto { get; set; }

        /// <summary>
        /// Visibility is a plain bool that stays false unless set, while the three texts may be
        /// null.
        /// </summary>
        public bool ContatoLivreDeDebitoVisivel { get; set; }
    }

    public class CarregarManutencao
    {
        public string? LabelOSPendentesDeDevolucao { get; set; }
        public MntDadosGeraisParametrosAux? Parametros { get; set; }
        public MntDadosGeraisContatoLivreDebito? ContatoLivreDebito { get; set; }
    }
}
