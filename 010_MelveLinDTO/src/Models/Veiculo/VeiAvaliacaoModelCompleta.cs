using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Extends the simplified input with every other appraisal column, so a full save sends the
    /// base fields plus these. The names match the return model so values can be copied by name.
    /// </summary>
    public class VeiAvaliacaoModelCompleta : VeiAvaliacaoModelSimplificado
    {
        /// <summary>
        /// Valor da avaliação.
        /// </summary>
        public decimal? ValAvaliacao { get; set; }

        /// <summary>
        /// Data de avaliação do veículo.
        /// </summary>
        [Required]
        public DateTime? DtaAvaliacao { get; set; }

        /// <summary>
        /// Avaliador.
        /// </summary>
        public int? Avaliador { get; set; }

        /// <summary>
        /// Marca e Modelo do Veículo pretendido pelo cliente.
        /// </summary>
        [MaxLength(60)]
        public string? VeiculoPretendido { get; set; }

        /// <summary>
        /// Veículo.
        /// </summary>
        [MaxLength(60)]
        public string Veiculo { get; set; }

        /// <summary>
        /// Quantidade de portas do veículo.
        /// </summary>
        public int? Portas { get; set; }

        /// <summary>
        /// Renavam
        /// </summary>
        [MaxLength(11)]
        public string? Renavam { get; set; }

        /// <summary>
        /// Marca.
        /// </summary>
        [MaxLength(4)]
        public string? Marca { get; set; }

        /// <summary>
        /// Valor de mercado.
        /// </summary>
        public decimal? ValMercado { get; set; }

        /// <summary>
        /// Informa qualquer tipo de alarme de segurança que esteja no veículo do cliente.
        /// </summary>
        [MaxLength(200)]
        public string? Alarme { get; set; }

        /// <summary>
        /// Som.
        /// </summary>
        [MaxLength(200)]
        public string? Som { get; set; }

        /// <summary>
        /// Data de vencimento do IPVA.
        /// </summary>
        public DateTime? DtaVencimentoIpva { get; set; }

        /// <summary>
        /// Valor do IPVA do veículo.
        /// </summary>
        public decimal? ValIpva { get; set; }

        /// <summary>
        /// Multas em aberto no Veículo.
        /// </summary>
        public decimal? ValMultas { get; set; }

        /// <summary>
        /// Ano referência do primeiro pagamento do IPVA.
        /// </summary>
        public int? AnoIpva { get; set; }

        /// <summary>
        /// Informa qual nota que foi dada para a avaliação pelo cliente.
        /// </summary>
        public double? Nota { get; set; }

        /// <summary>
        /// Descrição dos opcionais que o veículo tem.
        /// </summary>
        public string? Opcionais { get; set; }

        /// <summary>
        /// Situação da avaliação - [A = Em Aberto / C = Confirmada / D = Desistência / X = Confirmada em outra Avaliação / I = Inativa]
        /// </summary>
        public char? Situacao { get; set; }

        /// <summary>
        /// Data de aquisição do Veículo.
        /// </summary>
        public DateTime? DtaAquisicao { get; set; }

        /// <summary>
        /// Versão do veículo.
        /// </summary>
        [MaxLength(20)]
        public string? Versao { get; set; }

        /// <summary>
        /// Tipo de interesse do cliente - SELFROM
        /// </summary>
        public int? TipoInteresse { get; set; }

        /// <summary>
        /// Cilindradas do Veículo.
        /// </summary>
        [MaxLength(10)]
        public string? Cilindrada { get; set; }

        /// <summary>
        /// Potência do Motor do Veículo.
        /// </summary>
        [MaxLength(7)]
        public string? PotenciaMotor { get; set; }

        /// <summary>
        /// Código do modelo de veículo.
        /// </summary>
        public int? ModeloWebmotors { get; set; }

        /// <summary>
        /// Código da versão do veículo.
        /// </summary>
        public int? VersaoWebmotors { get; set; }

        /// <summary>
        /// Usuário que aprovou a avaliação ((Campo da tabela: STP_LOG_USUARIO.U_LOGIN) - SELFROM
        /// </summary>
        public int? UsuarioAprovador { get; set; }

        /// <summary>
        /// Código do proprietário do Veículo - SELFROM
        /// </summary>
        public int? Proprietario { get; set; }

        /// <summary>
        /// Id da Avaliação no Vmotors.
        /// </summary>
        [MaxLength(10)]
        public string? IdVmotors { get; set; }

        /// <summary>
        /// Código da versão do veículo, fornecido pela Icarros.
        /// </summary>
        public int? VersaoIcarros { get; set; }

        /// <summary>
        /// Preço mínimo para o Brasil, fornecido pela Icarros.
        /// </summary>
        public double? PrecoMinIcarrosBrasil { get; set; }

        /// <summary>
        /// Preço máximo para o Brasil, fornecido pela Icarros.
        /// </summary>
        public double? PrecoMaxIcarrosBrasil { get; set; }

        /// <summary>
        /// Preço médio para o Brasil, fornecido pela Icarros.
        /// </summary>
        public double? PrecoMedIcarrosBrasil { get; set; }

        /// <summary>
        /// Preço mínimo para o Estado(UF), fornecido pela Icarros.
        /// </summary>
        public double? PrecoMinIcarrosUf { get; set; }

        /// <summary>
        /// Preço máximo para o Estado(UF), fornecido pela Icarros.
        /// </summary>
        public double? PrecoMaxIcarrosUf { get; set; }

        /// <summary>
        /// Preço médio para o Estado(UF), fornecido pela Icarros.
        /// </summary>
        public double? PrecoMedIcarrosUf { get; set; }

        /// <summary>
        /// Código da tabela de filtros de tipo
        /// </summary>
        public int? CodigoFiltroTipo { get; set; }

        /// <summary>
        /// Valor de venda estimado
        /// </summary>
        public double? ValorVenda { get; set; }

        /// <summary>
        /// Assinatura do aprovador
        /// </summary>
        [MaxLength(32)]
        public string? Assinatura { get; set; }

        /// <summary>
        /// Código do departamento de vendas a qual pertence este veiculo - SELFROM
        /// </summary>
        public int? Departamento { get; set; }

        /// <summary>
        /// Revenda do Departamento - SELFROM
        /// </summary>
        public int? RevendaDepartamento { get; set; }

        /// <summary>
        /// Código da categoria do Veículo - SELFROM
        /// </summary>
        public int? CategoriaVeiculo { get; set; }

        /// <summary>
        /// Código da FIPE
        /// </summary>
        [MaxLength(10)]
        public string? CodFipe { get; set; }

        /// <summary>
        /// Informa se possui chave reserva e assim mudar ou não o valor. [S = Sim / N = Não]
        /// </summary>
        public char? ChaveReserva { get; set; }

        /// <summary>
        /// Campo para informar a data final da garantia do Veículo avaliado.
        /// </summary>
        public DateTime? DtaFimGarantia { get; set; }

        /// <summary>
        /// Informa se possui "Todos" os Manuais do Veículo. [S = Sim / N = Não]
        /// </summary>
        public char? PossuiTodosManuais { get; set; }

        /// <summary>
        /// Informa se o cliente fez "Todas" as Revisões programadas. [S = Sim / N = Não]
        /// </summary>
        public char? FezTodasRevisoes { get; set; }

        /// <summary>
        /// Informa se o veículo está alienado. [S = Sim / N = Não]
        /// </summary>
        public char? VeiculoAlienado { get; set; }

        /// <summary>
        /// Campo que indica se a avaliação foi aceita ao finalizar a descrição. [S = Sim / N = Não]
        /// </summary>
        public char? AvaliacaoAceita { get; set; }

        /// <summary>
        /// Campo para informar se o veículo é proveniente de repasse. [S = Sim / N = Não]
        /// </summary>
        public char? VeiculoRepasse { get; set; }

        /// <summary>
        /// Campo para informar qual o motivo o veículo não foi aceita (Foi deixada de ser usada a partir do Código do cabeçalho da RC [64730])
        /// </summary>
        public int? MotivoNaoAceite { get; set; }

        /// <summary>
        /// Rede da revenda - SELFROM
        /// </summary>
        public int? RevendaMotivoNaoAceite { get; set; }

        /// <summary>
        /// Campos utilizados na Integração Selrozo Touch2Go - [R = Tipo Renovação / T = Tipo Trade-In (Troca)]
        /// </summary>
        [MaxLength(30)]
        public string? AvaliacaoSelrozo { get; set; }

        /// <summary>
        /// Possui troca? [S = Sim / N = Não]
        /// </summary>
        public int? OrigemVeiculo { get; set; }

        /// <summary>
        /// Finalidade do veículo da avaliação. (Campo da tabela: VEI_ROTULO) - SELFROM
        /// </summary>
        public int? PropositoAvaliacao { get; set; }

        /// <summary>
        /// Código da FIPE para Selrozo Touch2Go.
        /// </summary>
        [MaxLength(10)]
        public string? CodFipeSelrozo { get; set; }
    }
}
