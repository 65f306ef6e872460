/*
 * Holds an authorization record with the responsible operator's cpf, an optional timestamp, and
 * the authorizing establishment, whose cnpj and nome sit in a nested object.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AutorizacaoTranferencia
    {
        public string cpfOperadorResponsavelAutorizacao { get; set; }

        public DateTime? dataHoraAutorizacao { get; set; }

        public EstabelecimentoAutorizador estabelecimentoAutorizador { get; set; }
    }

    public class EstabelecimentoAutorizador
    {
        public string cnpj { get; set; }

        public string nome { get; set; }
    }
}
