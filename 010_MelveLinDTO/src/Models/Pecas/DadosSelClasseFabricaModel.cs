/*
 * Pairs a company and a Revenda with a Selecionados string that starts empty, not null.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class DadosSelClasseFabricaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Selecionados { get; set; } = string.Empty;
    }
}
