/*
 * Returns the FatCEPModel found, plus a flag for opening the postcode registration screen.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Geral
{
    public class ObterCepCadastroResult
    {
        public FatCEPModel InfoCep { get; set; }
        public bool AbrirTelaCadastroCep { get; set; }
    }
}
