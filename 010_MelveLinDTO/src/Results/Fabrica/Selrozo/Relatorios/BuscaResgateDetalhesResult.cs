/*
 * Extends the BuscaResgate detail row with free-text Outros and Comentario fields.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateDetalhesResult : BuscaResgateDetalhesItemResult
    {
        public string Outros { get; set; }

        public string Comentario { get; set; }
    }
}
