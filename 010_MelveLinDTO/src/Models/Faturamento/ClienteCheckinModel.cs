/*
 * Client check-in view model. Its phone, mobile, area-code and postal-code getters return an empty
 * string when the stored text does not parse as an int. Its address, e-mail, birth-date and
 * road-type getters turn null into an empty string. Setters keep the raw value, so this filtering
 * happens on every read.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ClienteCheckinModel
    {
        /// <summary>
        /// Backing fields hold exactly what the setters received; only the getters clean it.
        /// </summary>
        private string cep;
        private string dDDTelefone;
        private string telefone;
        private string dDDCelular;
        private string celular;
        private string email;
        private string bairro;
        private string dataNascimento;
        private string tipoVia;
        private string endereco;
        private string complemento;
        private string estado;
        private string cidade;

        public int CodigoCliente { get; set; }
        public string NomeCliente { get; set; }
        public string DDDTelefone
        {
            get
            {
                // Null, empty or non-numeric text reads as an empty string; parsable text is
                // returned unchanged, including any surrounding spaces that TryParse tolerates.
                if (!int.TryParse(dDDTelefone, out int _))
                    return "";
                return dDDTelefone;
            }
            set { dDDTelefone = value; }
        }
        public string Telefone
        {
            get
            {
                if (!int.TryParse(telefone, out int _))
                    return "";
                return telefone;
            }
            set { telefone = value; }
        }
        public string DDDCelular
        {
            get
            {
                if (!int.TryParse(dDDCelular, out int _))
                    return "";
                return dDDCelular;
            }
            set { dDDCelular = value; }
        }
        public string Celular
        {
            get
            {
                // Values over 2147483647 also fail to parse, so an eleven-digit number like
                // 11987654321 reads as empty while 987654321 is kept.
                if (!int.TryParse(celular, out int _))
                    return "";
                return celular;
            }
            set { celular = value; }
        }
        /// <summary>
        /// Null becomes empty on read, but the backing field itself may still hold null.
        /// </summary>
        public string Email { get => email ?? string.Empty; set => email = value; }
        public string Endereco { get => endereco ?? string.Empty; set => endereco = value; }
        public string Complemento { get => complemento ?? string.Empty; set => complemento = value; }
        public string Cidade { get => cidade ?? string.Empty; set => cidade = value; }
        public string Estado { get => estado ?? string.Empty; set => estado = value; }
        public string Cep
        {
            get
            {
                // The hyphen is dropped only for the check: "01310-100" is tested as 01310100 and
                // returned with its hyphen. A null cep stays null through ?. and yields an empty
                // string.
                if (!int.TryParse(cep?.Replace("-", ""), out int _))
                    return "";
                return cep;
            }
            set { cep = value; }
        }
        public string DataNascimento { get => dataNascimento ?? string.Empty; set => dataNascimento = value; }
        public string Bairro { get => bairro ?? string.Empty; set => bairro = value; }
        /// <summary>
        /// 1-> Telefone
        ///     2-> E-mail
        ///     3-> SMS
        ///     4-> WhatsApp         
        /// </summary>
        public int FormaContato { get; set; }
        /// <summary>CNPJ/CPF</summary>
        public string Cgccpf { get; set; }
        public string Identidade { get; set; }
        /// <summary>F: Fisica  J: Juridica</summary>
        public string Tppessoa { get; set; }
        public string TipoVia { get => tipoVia ?? string.Empty; set => tipoVia = value; }
    }
}
