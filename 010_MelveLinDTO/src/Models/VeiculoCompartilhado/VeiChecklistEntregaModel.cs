/*
 * Describes a proposal code paired with a branch object that holds its own code and a Bandeira
 * string.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class CarregaPropostas
    {
        public string CodigoProposta { get; set; }
        public Filial filial { get; set; }
    }

    public class Filial
    {
        public string CodigoFilial { get; set; }

        public string Bandeira { get; set; }
    }
}
