/*
 * Vehicle view with chassi, placa, renavam and a finished flag, plus an optional restriction given
 * as a codigoTipo and tipo pair in RestricoesInacabado.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class MostrarVeiculoInacabado
    {
        public string? chassi { get; set; }

        public string? placa { get; set; }

        public string? renavam { get; set; }

        public RestricoesInacabado? restricoes { get; set; }

        public bool veiculoAcabado { get; set; }
    }

    public class RestricoesInacabado
    {
        public string? codigoTipo { get; set; }

        public string? tipo { get; set; }
    }
}
