/*
 * Pairs a name with a situation text, both plain strings.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class NomeSituacaoModel
    {
        public string Nome { get; set; }
        public string Situacao { get; set; }

    }
}
