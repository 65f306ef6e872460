/*
 * Adds a Pesquisa string to every field inherited from BuscaResgateDetalhesItemResult.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateDetalhesDadosResult : BuscaResgateDetalhesItemResult
    {
        public string Pesquisa { get; set; }

    }
}
