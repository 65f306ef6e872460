/*
 * Carries one row of a birthday report: a client's name and birth date, phone, email and address
 * fields, the ficha with its model, salesperson and opening date, and an optional proposal date.
 * It holds no logic, and every property is set by whoever fills it.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class AniversariantesResult
    {
        public string NomeCliente { get; set; }
        public DateTime DtaNascimento { get; set; }
        public string Temperatura { get; set; }
        public string DesTemperatura { get; set; }
        public long Ficha { get; set; }
        public string DesModelo { get; set; }
        public string NomeVendedor { get; set; }
        public string Tipo { get; set; }
        public string Telefone { get; set; }
        public string TelefoneComercial { get; set; }
        public string Celular { get; set; }
        public string Detalhe { get; set; }
        public string Email { get; set; }
        public string Veiculo { get; set; }
        public string Logradouro { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public int Cep { get; set; }
        public DateTime DtaAberturaFicha { get; set; }
        /// <summary>
        /// Nullable, unlike DtaAberturaFicha, so a ficha with no proposal date can hold null
        /// instead of a default DateTime.
        /// </summary>
        public DateTime? DtaEmissaoProposta { get; set; }
    }
}
