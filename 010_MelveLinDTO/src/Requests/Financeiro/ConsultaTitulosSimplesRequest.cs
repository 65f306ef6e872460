
/*
 * Identifies an incoming NF-e by empresa, revenda, number, series and transaction type, plus a
 * Contador. No validation applies, so 0 and null are accepted.
 */
namespace MelveLin.DTO.Requests.Financeiro {
    public class ConsultaTitulosSimplesRequest {
        public int EmpresaNFeEntrada { get; set; }

        public int RevendaNFeEntrada { get; set; }

        public long NumeroNFeEntrada { get; set; }

        public int Contador { get; set; }

        public string SerieNFeEntrada { get; set; }

        public string TipoTransacaoNFeEntrada { get; set; }
    }
}
