/*
 * Gathers extra data for a vehicle sale proposal: negotiation number, chassis, client and seller
 * names, contact phones and fiscal flags. Most flags are strings. The optional codes are nullable
 * ints, so a missing code reads as null rather than zero, and the long ContatoNfCancIndevidamente
 * is likewise nullable.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosComplementaresPropostaVendaVeiculoModel
    {
        /// <summary>
        /// Cliente is an int here, while DadosPropostaClienteVeiculo holds Cliente as a long.
        /// </summary>
        public int Negociacao { get; set; }
        public string Chassi { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string NomeVendedor { get; set; }
        public string Departamento { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string TelefoneComercial { get; set; }
        public string PJ { get; set; }
        public string UfCliente { get; set; }
        public string RefereOutraNf { get; set; }
        public long? ContatoNfCancIndevidamente { get; set; }
        public string Aprovacao { get; set; }
        public string ConsumidorFinal { get; set; }
        public int? IndicadorPresenca { get; set; }
        public string NumProc { get; set; }
        public int? IndicadorOrigemProcesso { get; set; }
        public int? TipoAtoConcessorio { get; set; }
        /// <summary>
        /// These two fields are repeated in DadosLorneren and must be kept in step.
        /// </summary>
        public int? ModalidadeVendaLorneren { get; set; }
        public int? QtdParcelas { get; set; }
    }
}
