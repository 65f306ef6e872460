/*
 * Response listing test entries. Each entry carries a status code with its description text, an
 * order number, dates, plate, note and responsible person.
 */
using System.Collections.Generic;


namespace MelveLin.DTO.Models.Oficina
{
    public class ListaDeTestes
    {
        public char Situacao { get; set; }
        public string SituacaoDescricao { get; set; }
        public int Ordem { get; set; }
        public DateTime DataInicio { get; set; }
        /// <summary>
        /// Nullable, unlike DataInicio, so an entry can have no conclusion date.
        /// </summary>
        public DateTime? DataConclusao { get; set; }
        public string PlacaTeste { get; set; }
        public string Observacao { get; set; }
        public string Responsavel { get; set; }
    }

    public class ObterListaDeTesteResponse
    {
        public List<ListaDeTestes> ListaDeTestes { get; set; }
    }
}
