using MelveLin.Utils.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Full appraisal record returned to the caller. Unlike the input models, it also carries
    /// display names for the customer, appraiser and seller.
    /// </summary>
    public class ReturnVeiAvaliacaoModel
    {
        /// <summary>
        /// Empresa que a avaliação pertence.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Numeração da Avaliação.
        /// </summary>
        [Required]
        public int Avaliacao { get; set; }

        /// <summary>
        /// Data que o Veículo foi avaliado.
        /// </summary>
        [Required]
        public DateTime DtaAvaliacao { get; set; }

        /// <summary>
        /// Data de Validade da Avaliação.
        /// </summary>
        [Required]
        public DateTime DtaValidade { get; set; }

        /// <summary>
        /// Combustível do veículo - [F = Flex / A = Álcool / G = Gasolina / D = Diesel / E = Elétrico / H = Híbrido]
        /// </summary>
        [Required]
        public char Combustivel { get; set; }

        /// <summary>
        /// Kilometragem do Veículo Avaliado.
        /// </summary>
        [Required]
        public int Kilometragem { get; set; }

        /// <summary>
        /// Placa do Veículo Avaliado.
        /// </summary>
        [Required]
        [MaxLength(7)]
        public string Placa { get; set; }

        /// <summary>
        /// Ano do Modelo do Veículo Avaliado.
        /// </summary>
        [Required]
        public int AnoModelo { get; set; }

        /// <summary>
        /// Ano de Fabricação do Veículo Avaliado.
        /// </summary>
        [Required]
        public int AnoFabricacao { get; set; }

        /// <summary>
        /// Possui recibo de transferência. [S = Sim / N = Não]
        /// </summary>
        public char? ReciboTrans { get; set; }

        /// <summary>
        /// IPVA está pago. [S = Sim / N = Não]
        /// </summary>
        public char? IpvaPago { get; set; }

        /// <summary>
        /// Código do Cliente - SELFROM
        /// </summary>
        [Required]
        public int Cliente { get; set; }

        /// <summary>
        /// Valor que está sendo avaliado o veículo.
        /// </summary>
        [Required]
        public decimal ValAvaliacao { get; set; }

        /// <summary>
        /// Indica se o LICENCIAMENTO do VEI_AVALIACAO está pago. [S = Sim / N = Não]
        /// </summary>
        public char? LicenciamentoPago { get; set; }

        /// <summary>
        /// Empresa do Vendedor - Default = Usuario
        /// </summary>
        public int? EmpresaVendedor { get; set; }

        /// <summary>
        /// Revenda do Vendedor - Default = Usuario
        /// </summary>
        public int? RevendaVendedor { get; set; }

        /// <summary>
        /// Código do Vendedor - SELFROM
        /// </summary>
        public int? Vendedor { get; set; }

        /// <summary>
        /// Indica se o Veículo está elegível ao seguro premium da Renault. [S = Sim / N = Não]
        /// </summary>
        public char? ElegivelRenault { get; set; }

        /// <summary>
        /// Identificador do Veículo Adicional - Obs. Nomenclatura: BELTARO_ID_TIPO_VEICULO
        /// </summary>
        public long? IdTipoVeiculo { get; set; }

        /// <summary>
        /// Valor de primeira avaliação.
        /// </summary>
        public decimal? ValPrimeiraAvaliacao { get; set; }

        /// <summary>
        /// Chassi do Veículo Avaliado.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// Valor base que o cliente gostaria para o Veículo Avaliado.
        /// </summary>  
        public decimal? ValBaseCliente { get; set; }

        /// <summary>
        /// Código da Cor do Veículo Avaliado.
        /// </summary>
        [MaxLength(10)]
        public string Cor { get; set; }

        /// <summary>
        /// Código para Avaliador.
        /// </summary>
        public int? Avaliador { get; set; }

        /// <summary>
        /// Marca e Modelo do Veículo Pretendido pelo Cliente.
        /// </summary>
        [MaxLength(60)]
        public string VeiculoPretendido { get; set; }

        /// <summary>
        /// Marca e Modelo do Veículo Avaliado.
        /// </summary>
        [MaxLength(60)]
        public string Veiculo { get; set; }

        /// <summary>
        /// Modelo do Veículo Avaliado.
        /// </summary>
        [MaxLength(40)]
        public string Modelo { get; set; }

        /// <summary>
        /// Quantidade de portas do Veículo Avaliado.
        /// </summary>
        public int? Portas { get; set; }

        /// <summary>
        /// Renavam do Veículo Avaliado.
        /// </summary>
        [MaxLength(11)]
        public string Renavam { get; set; }

        /// <summary>
        /// Marca de Veículo Avaliado.
        /// </summary>
        [MaxLength(4)]
        public string Marca { get; set; }

        /// <summary>
        /// Valor de Mercado para o Veículo Avaliado.
        /// </summary>
        public decimal? ValMercado { get; set; }

        /// <summary>
        /// Descrição do Alarme de Segurança.
        /// </summary>
        [MaxLength(200)]
        public string Alarme { get; set; }

        /// <summary>
        /// Descrição do Rádio/Som.
        /// </summary>
        [MaxLength(200)]
        public string Som { get; set; }

        /// <summary>
        /// Vencimento do IPVA.
        /// </summary>
        public DateTime? DtaVencimentoIpva { get; set; }

        /// <summary>
        /// Valor de IPVA.
        /// </summary>
        public decimal? ValIpva { get; set; }

        /// <summary>
        /// Valor de Multas.
        /// </summary>
        public decimal? ValMultas { get; set; }

        /// <summary>
        /// Ano referência do primeiro pagamento de IPVA.
        /// </summary>
        public int? AnoIpva { get; set; }

        /// <summary>
        /// Nota da Avaliação.
        /// </summary>
        public double? Nota { get; set; }

        /// <summary>
        /// Opcionais do Veículo Avaliado.
        /// </summary>
        [MaxLength(200)]
        public string Opcionais { get; set; }

        /// <summary>
        /// Situação da Avaliação - [A = Em Aberto / C = Confirmada / D = Desistência / X = Confirmada em outra Avaliação / I = Inativa]
        /// </summary>
        public char? Situacao { get; set; }

        /// <summary>
        /// Data de aquisição do Veículo Avaliado
        /// </summary>
        public DateTime? DtaAquisicao { get; set; }

        /// <summary>
        /// Versão do Veículo Avaliado
        /// </summary>
        [MaxLength(20)]
        public string Versao { get; set; }

        /// <summary>
        /// Tipo de interesse do Cliente - SELFROM
        /// </summary>
        public int? TipoInteresse { get; set; }

        /// <summary>
        /// Cilindradas do Veículo Avaliado.
        /// </summary>
        [MaxLength(10)]
        public string Cilindrada { get; set; }

        /// <summary>
        /// Potência do Motor do Veículo Avaliado.
        /// </summary>
        [MaxLength(7)]
        public string PotenciaMotor { get; set; }

        /// <summary>
        /// Código do Modelo de Veículo.
        /// </summary>
        public int? ModeloWebmotors { get; set; }

        /// <summary>
        /// Código da Versão do Veículo.
        /// </summary>
        public int? VersaoWebmotors { get; set; }

        /// <summary>
        /// Usuário que aprovou a Avaliação. - SELFROM
        /// </summary>
        public int? UsuarioAprovador { get; set; }

        /// <summary>
        /// Código do Proprietário - SELFROM
        /// </summary>
        public int? Proprietario { get; set; }

        /// <summary>
        /// Id da Avaliação no Vmotors.
        /// </summary>
        [MaxLength(10)]
        public string IdVmotors { get; set; }

        /// <summary>
        /// Código da Versão de Veículo.
        /// </summary>
        public int? VersaoIcarros { get; set; }

        /// <summary>
        /// Preço mínimo do Brasil fornecido pela Icarros.
        /// </summary>
        public double? PrecoMinIcarrosBrasil { get; set; }

        /// <summary>
        /// Preço máximo do Brasil fornecido pela Icarros.
        /// </summary>
        public double? PrecoMaxIcarrosBrasil { get; set; }

        /// <summary>
        /// Preço médio do Brasil fornecido pela Icarros.
        /// </summary>
        public double? PrecoMedIcarrosBrasil { get; set; }

        /// <summary>
        /// Preço mínimo do Estado(UF) fornecido pela Icarros.
        /// </summary>
        public double? PrecoMinIcarrosUf { get; set; }

        /// <summary>
        /// Preço máximo do Estado(UF) fornecido pela Icarros.
        /// </summary>
        public double? PrecoMaxIcarrosUf { get; set; }

        /// <summary>
        /// Preço médio do Estado(UF) fornecido pela Icarros.
        /// </summary>
        public double? PrecoMedIcarrosUf { get; set; }

        /// <summary>
        /// Código da Tabela de Filtros de Tipo para a consulta de Veículos Similares da Icarros.
        /// </summary>
        public int? CodigoFiltroTipo { get; set; }

        /// <summary>
        /// Valor atual previsto para a Venda do Veículo.
        /// </summary>
        public double? ValorVenda { get; set; }

        /// <summary>
        /// Assinatura usada ao aprovar uma Avaliação.
        /// </summary>
        [MaxLength(32)]
        public string Assinatura { get; set; }

        /// <summary>
        /// Departamento em que este veículo será vendido. - SELFROM
        /// </summary>
        public int? Departamento { get; set; }

        /// <summary>
        /// Revenda do Departamento - SELFROM
        /// </summary>
        public int? RevendaDepartamento { get; set; }

        /// <summary>
        /// Código de Categoria do Veículo. - SELFROM
        /// </summary>
        public int? CategoriaVeiculo { get; set; }

        /// <summary>
        /// Código da Fipe.
        /// </summary>
        [MaxLength(10)]
        public string CodFipe { get; set; }

        /// <summary>
        /// Possui Chave Reserva? [S = Sim / N = Não]
        /// </summary>
        public char? ChaveReserva { get; set; }

        /// <summary>
        /// Data final que expira a garantia do veículo.
        /// </summary>
        public DateTime? DtaFimGarantia { get; set; }

        /// <summary>
        /// Está com Todos os Manuais do Veículo? [S = Sim / N = Não]
        /// </summary>
        public char? PossuiTodosManuais { get; set; }

        /// <summary>
        /// Evidencia se o Cliente fez todas as Revisões Programadas. [S = Sim / N = Não]
        /// </summary>
        public char? FezTodasRevisoes { get; set; }

        /// <summary>
        /// Veículo é Alienado. [S = Sim / N = Não]
        /// </summary>
        public char? VeiculoAlienado { get; set; }

        /// <summary>
        /// Se a avaliação foi aceita ao finalizar descrição [S = Sim / N = Não]
        /// </summary>
        public char? AvaliacaoAceita { get; set; }

        /// <summary>
        /// Indica que o Veículo é proveniente de Repasse. [S = Sim / N = Não]
        /// </summary>
        public char? VeiculoRepasse { get; set; }

        /// <summary>
        /// Característica do Motivo para Não Aceite da Avaliação. - SELFROM
        /// </summary>
        public int? MotivoNaoAceite { get; set; }

        /// <summary>
        /// Revenda que recebeu o Veículo Avaliado. - SELFROM
        /// </summary>
        public int? RevendaMotivoNaoAceite { get; set; }

        /// <summary>
        /// Id da avaliação do Selrozo Touch2Go / Tipo da avaliação - [R = Renovação / T = Trade-in]
        /// </summary>
        [MaxLength(30)]
        public string AvaliacaoSelrozo { get; set; }

        /// <summary>
        /// Possui troca? [S = Sim / N = Não] - SELFROM
        /// </summary>
        public int? OrigemVeiculo { get; set; }

        /// <summary>
        /// Finalidade do Veículo Avaliado. - SELFROM
        /// </summary>
        public int? PropositoAvaliacao { get; set; }

        /// <summary>
        /// Código da FIPE para Selrozo Touch2Go.
        /// </summary>
        [MaxLength(10)]
        public string CodFipeSelrozo { get; set; }

        /// <summary>
        /// Código da Categoria Icarros - (enviado na aprovação) - SELFROM
        /// </summary>
        public int? Categoria { get; set; }

        /// <summary>
        /// Nome do Cliente da Avaliação
        /// </summary>
        public string NomeCliente { get; set; }

        /// <summary>
        /// Nome do Avaliador da Avaliação
        /// </summary>
        public string NomeAvaliador { get; set; }

        /// <summary>
        /// Nome do Vendedor da Avaliação
        /// </summary>
        public string NomeVendedor { get; set; }

    }
}
