/*
 * Extends PecPecaBalcaoModel with a nullable quantity available in stock and a brand name.
 */
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class PecPecaBalcaoResult : PecPecaBalcaoModel
    {
        public decimal? QuantidadeDisponivelEstoque { get; set; }

        public string NomeMarca { get; set; }
    }
}
