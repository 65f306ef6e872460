/*
 * Flat set of optional strings for dealer, Chassi, customer contact and CPF fields, plus two
 * integer codes, with no validation declared.
 */
namespace MelveLin.DTO.Models.Veiculo.IncomingOrder
{
    public class DadosXmlCadastroModel
    {
        public string? DealerNumber { get; set; }
        public string? Chassi { get; set; }
        public string? CpfCnpjCliente { get; set; }
        public string? ModeloVeiculo { get; set; }
        public string? Sexo { get; set; }
        /// <summary>
        /// Each phone is split into a DDD field and a number field, and RamalComercial belongs only
        /// to the commercial line.
        /// </summary>
        public string? DddResidencial { get; set; }
        public string? TelefoneResidencial { get; set; }
        public string? DddCelular { get; set; }
        public string? TelefoneCelular { get; set; }
        public string? DddComercial { get; set; }
        public string? TelefoneComercial { get; set; }
        public string? RamalComercial { get; set; }
        public string? Fax { get; set; }
        /// <summary>
        /// TipoPagamento and AgenteFinanceiro are non-nullable ints, so an unset value reads as 0
        /// rather than null.
        /// </summary>
        public int TipoPagamento { get; set; }
        public int AgenteFinanceiro { get; set; }
        public string? CpfVendedor { get; set; }
        public string? CpfGerente { get; set; }
        public string? Email { get; set; }
        public string? Usuario { get; set; }
    }
}
