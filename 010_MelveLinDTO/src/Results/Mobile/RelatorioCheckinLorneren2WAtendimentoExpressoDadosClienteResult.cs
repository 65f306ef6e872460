/*
 * Holds the customer and vehicle block of the express-service check-in report. Every value,
 * including date, mileage and times, is a string, so any formatting must be done before the values
 * are assigned.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WAtendimentoExpressoDadosClienteResult
    {
        /// <summary>
        /// Nome do Cliente
        /// </summary>
        public string Nome { get; set; }

        public string ModeloAno { get; set; }

        public string Chassi { get; set; }

        public string Placa { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// Because mileage is text, this class applies no numeric check and no arithmetic to it.
        /// </summary>
        public string Km { get; set; }

        public string HoraEntrada { get; set; }

        public string Telefone { get; set; }

        public string Celular { get; set; }

        public string HoraSaidaPrevisao { get; set; }

        public string HoraSaidaReal { get; set; }

        public string Endereco { get; set; }

        /// <summary>
        /// City and state share this one field instead of having two.
        /// </summary>
        public string CidadeUf { get; set; }

        public string Cep { get; set; }

        public string Rg { get; set; }

        public string Cpf { get; set; }

        public string Email { get; set; }
    }
}
