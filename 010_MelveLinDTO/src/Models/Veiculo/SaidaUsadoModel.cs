/*
 * Flat input record for a vehicle stock exit that holds establishment, operator, vehicle, buyer
 * and invoice data. The buyer's address is spread over top-level fields instead of nested objects.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SaidaUsadoModel
    {
        public string CnpjEstabelecimento { get; set; }
        public string CpfOperador { get; set; }
        public string Renavam { get; set; }

        public string Placa { get; set; }
        public string NumeroCrv { get; set; }

        public string CodSegCrv { get; set; }
        public string TipoCrv { get; set; }
        public decimal? Valor { get; set; }

        public string Documento { get; set; }

        public string Nome { get; set; }

        public string Cep { get; set; }

        public string Logradouro { get; set; }

        public string Bairro { get; set; }
        /// <summary>
        /// The exit date is a string, so its format is fixed by whoever fills it.
        /// </summary>
        public string DataEntradaSaida { get; set; }

        /// <summary>
        /// Nullable int municipality code kept alongside the Municipio name and UF strings; it
        /// stays null when unset.
        /// </summary>
        public int? CodigoMunicipioVenda { get; set; }

        public string Municipio { get; set; }

        public string UF { get; set; }

        public string ChaveNotaFiscal { get; set; }

        public string Email { get; set; }

        public string Complemento { get; set; }

        public string Numero { get; set; }
        public string TipoDocumento { get; set; }
        public int? IdRenave { get; set; }
    }
}
