/*
 * Plain data shapes for creating or changing scheduling records. CriarAlterarAgendamentoModel
 * holds an array of RegistroModel, and each RegistroModel carries one AgendamentoModel and a
 * TelefoneModel array. Each AgendamentoModel in turn nests a ServicosModel array and one
 * VeiculoVWModel. DadosAcessoModel and RespostaModel stand apart from that tree. No serialization
 * attributes are applied, so any serializer sees the property names exactly as they are declared.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Groups credential strings with the DN value and the BuscaNovos switch; nothing here checks
    /// that any of them is set.
    /// </summary>
    public class DadosAcessoModel
    {
        public string ConsumerSecret { get; set; }
        public string ConsumerKey { get; set; }
        public string Senha { get; set; }
        public string Usuario { get; set; }
        public string DN { get; set; }
        public bool BuscaNovos { get; set; }
    }

    public class ServicosModel
    {
        public string TipoServico { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Preco is a double, unlike the decimal amounts in the Ck models, so a value such as 0.1
        /// is stored as a binary approximation.
        /// </summary>
        public double Preco { get; set; }
        public string Observacao { get; set; }
    }

    public class VeiculoVWModel
    {
        public string AnoModelo { get; set; }
        public string Chassi { get; set; }
        public string CodigoDoMotor { get; set; }
        public string CorExterna { get; set; }
        public string CorInterna { get; set; }
        public string DataDaVenda { get; set; }
        public string DataEmplacamento { get; set; }
        public string DescricaoModelo { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public string NrMotor { get; set; }
        public string Placa { get; set; }
        public string TipoDeTransmissao { get; set; }
        public string CodigoDeTransmissao { get; set; }
        public string NrDeTransmissao { get; set; }
    }

    public class AgendamentoModel
    {
        /// <summary>
        /// The schedule dates and the audit dates below are strings, so their format is whatever
        /// the producer writes, and nothing here parses or checks them.
        /// </summary>
        public string DataAgendamentoFim { get; set; }
        public string DataAgendamentoInicio { get; set; }
        public long IdAgendamento { get; set; }
        public long IdStatus { get; set; }
        public long MinutosExecucao { get; set; }
        public string ReparoRepetitivo { get; set; }
        public string CpfConsultor { get; set; }
        public ServicosModel[] Servicos { get; set; }
        public string TipoAgendamento { get; set; }
        public VeiculoVWModel Veiculo { get; set; }
        public string UsuarioCriacao { get; set; }
        public string DtCriacao { get; set; }
        public string UsuarioAlteracao { get; set; }
        public string DtAlteracao { get; set; }
    }

    public class TelefoneModel
    {
        /// <summary>
        /// These are stored as long, so a leading zero in a DDD or number cannot survive: for
        /// example, 011 becomes 11.
        /// </summary>
        public long DDD { get; set; }
        public long Telefone { get; set; }
        public long Tipo_Tel { get; set; }
    }

    public class RegistroModel
    {
        public AgendamentoModel Agendamento { get; set; }
        public string AutorizaDados { get; set; }
        public string CpfCnpj { get; set; }
        public string DN { get; set; }
        public string Email { get; set; }
        public string Nome { get; set; }
        public long Origem_Id { get; set; }
        public long Preferencia_Contato { get; set; }
        public long Sub_Origem_Id { get; set; }
        public TelefoneModel[] Telefones { get; set; }
    }

    public class RespostaModel
    {
        public string AgendamentoId { get; set; }
        public string Message { get; set; }
        public string InnerException { get; set; }
        public string Status { get; set; }
        public string StatusMessage { get; set; }
    }

    public class CriarAlterarAgendamentoModel
    {
        public RegistroModel[] Registros { get; set; }
    }
}
