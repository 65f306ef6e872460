/*
 * Carries what is sent to create an incoming order: chassis, model, client identity and contacts,
 * seller and manager CPF, user and NumeroDn. Every field is a string, including area codes and
 * phone numbers, unlike the numeric DddComercial and TelefoneComercial in FatPessoaUnificadaModel.
 * Nothing here is validated.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaCriarIncomingOrderModel
    {
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string Cpf { get; set; }
        public string Nome { get; set; }
        public string Sexo { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string DddCelular { get; set; }
        public string Celular { get; set; }
        public string Telefone { get; set; }
        public string DddTelefone { get; set; }
        public string DddComercial { get; set; }
        public string TelefoneComercial { get; set; }
        public string CpfVendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string Usuario { get; set; }
        public string CpfGerente { get; set; }
        public string NumeroDn { get; set; }
    }
}
