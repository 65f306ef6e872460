/*
 * Response that gives Empresa and Revenda once, then one ListaSolicitacoes entry per solicitation
 * with its description, contact and car-wash flag.
 */
using System.Collections.Generic;


namespace MelveLin.DTO.Models.Oficina
{
    public class ListaSolicitacoes
    {
        public int NumeroOS { get; set; }
        public int NumeroSolicitacao { get; set; }
        public string DescricaoSolicitacao { get; set; }
        /// <summary>
        /// Nullable here, whereas AtualizarStatusLavagemRequest sends a non-null char.
        /// </summary>
        public char? LavagemCarro { get; set; }
        public int Contato { get; set; }
    }

    public class ObterSolicitacaoTesteDeRodagemResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public List<ListaSolicitacoes> ListaDeSolicitacoes { get; set; }
    }
}
