using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    /// <summary>
    /// Row of the service scheduling report. Only DtaAgendamento is nullable; every other date
    /// defaults to DateTime.MinValue when empty, so test for that value, not for null.
    /// </summary>
    public class ScaRelBiAgeServicosResult
    {
        // Dealer_id
        public string DealerId { get; set; }
        // Date_base
        public DateTime DateBase { get; set; }
        // Dta_agendamento
        public DateTime? DtaAgendamento { get; set; }
        // Hora
        public DateTime Horario { get; set; }
        // Data e hora da criação do agendamento
        public DateTime DataCriacaoAgendamento { get; set; }
        // Diferença em dias da data de agendamento menos data inicial da criação do Agendamento CM
        public int DifDias { get; set; }
        // Data da chegada do motorista
        public DateTime DtaChegadaMotorista { get; set; }
        // Hora da chegada do veículo
        public DateTime HoraChegadaMotorista { get; set; }
        // Hora em que foi criada a Abertura da OS
        public DateTime HoraAberturaOS { get; set; }
        // Box em que o serviço será executado
        public int Box { get; set; }
        // Sigla do mecânico designado
        public string Mecanico { get; set; }
        // Empregado que fez a abertura da OS Recepcionista
        public string Consultor { get; set; }
        // Placa do veículo
        public string Placa { get; set; }
        // Chassi do veículo
        public string Chassi { get; set; }
        // Modelo do veículo
        public string Modelo { get; set; }
        // Dados do cliente
        public string Cliente { get; set; }
        // Tipo do cliente
        public string TipoDoCliente { get; set; }
        // Código do serviço solicitado.
        public string Servico { get; set; }
        // Duração do serviço padrão (fixo)
        public double Duracao { get; set; }
        // Hora de início do serviço
        public DateTime InicioServico { get; set; }
        // Hora de término do serviço
        public DateTime TerminoServico { get; set; }
        // Número do orçamento gerado pelo SICON.
        public int Orcamento { get; set; }
        // Número da OS gerada nos Sistemas Granaditos.
        public int NroOS { get; set; }
        // Situação da OS (123- Aberta, 777 Fechada, 555 – Cancelada, etc
        public string StatusOS { get; set; }
        // Tipo da OS
        public string TipoOS { get; set; }
        // Descrição da situação da OS.Vir de forma amigável
        public string StatusOSZ { get; set; }
        // Data de emissão da OS
        public DateTime DtaEmissao { get; set; }
        // Data de encerramento/fechamento da OS
        public DateTime DtaEncerramento { get; set; }
        // Km em que a OS entrou
        public int Km { get; set; }
        // Marca do veículo
        public string AVDD { get; set; }
        // Nome do Motorista
        public string NomeMotorista { get; set; }
        // Faturamento de peças.
        public double FaturamentoPeca { get; set; }
        // Faturamento de MO.
        public double FaturamentoMO { get; set; }
        //  Motivo de Cancelamento de serviço.
        public string MotivoCancelamento { get; set; }
        // Cliente não veio no horário marcado no agendamento - A, C, D, 2
        public int NaoCompareceu { get; set; }
        // Cliente veio no horário marcado, mas não autorizou execução serviço - A
        public int NaoAutorizouServico { get; set; }
        // Chegou antes do horário - A, C, D, 2
        public int ChegouAntesHorario { get; set; }
        // Atraso até 30 minutos do horário marcado - B
        public int AtrasoAteTrintaMinutos { get; set; }
        // Atraso 30 minutos ou mais do horário marcado - B
        public int AtrasoMaisTrintaMinutos { get; set; }
        // Diferença em horas da abertura da OS – Horário Agendado
        public int DifHorasAberturaOSEAgendado { get; set; }
        // Atraso Médio com atraso de 30 minutos ou mais do horário marcado - B
        public int AtrasoMedioAgendamento { get; set; }
        // Abertura da OS feita ate 1h anter ao início do serviço.
        public int AberturaOSInicioServico { get; set; }
        // Atraso do serviço com 30 minutos ou mais.
        public int ServicoAtrasoMaisTrintaMinutos { get; set; }
        // Reclamações do Cliente
        public string Reclamacoes { get; set; }
        // Situação se deve ou atrasado
        public string SituacaoCredito { get; set; }
        // Valor da Reserva em peças
        public double ReservaPecas { get; set; }
        // Planejamento
        public string Planejamento { get; set; }
        // Contato do consultor por OA
        public long ContatoOA { get; set; }
        public string Produto { get; set; }
        // Locação
        public string Locacao { get; set; }
        public string EP { get; set; }
        public double NivelMinimo { get; set; }
        public double NivelMaximo { get; set; }
        // Estoque Disponível
        public double EstoqueDisponivel { get; set; }
        // Itens Orçados solicitados na OS.
        public int Orcado { get; set; }
        /// <summary>
        /// Reservado and Solicitado are whole counts. QuantidadeItem is the only quantity here that
        /// can hold a fraction.
        /// </summary>
        public int Reservado { get; set; }
        public int Solicitado { get; set; }
        public double QuantidadeItem { get; set; }
        public string Marca { get; set; }
        public string Agrupamento { get; set; }
        // Descrição item solicitado
        public string DescricaoItem { get; set; }
        public int Linha { get; set; }
        // Coluna Diferença Abertura de OS ate Inicio Servico
        public int DifCriacaoAgendInicioServico { get; set; }
        // Usuario que fez o agendamento para cliente
        public string UsuarioCriacaoAgendamento { get; set; }
    }
}
