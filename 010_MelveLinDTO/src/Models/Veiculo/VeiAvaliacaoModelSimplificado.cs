using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Input for creating or changing an appraisal with the minimum fields. Placa, Combustivel,
    /// Cliente and DtaValidade are required; most of the rest are nullable so they may be left out.
    /// </summary>
    public class VeiAvaliacaoModelSimplificado
    {
        /// <summary>
        /// Empresa do Usuário Logado.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda do Usuário Logado.
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Avaliação para alterar.
        /// </summary>
        public int Avaliacao { get; set; }

        /// <summary>
        /// Data atual usada no Campo CADASTRO da Avaliação.
        /// </summary>
        public DateTime Agora { get; set; }

        /// <summary>
        /// Modelo do veículo.
        /// </summary>
        [MaxLength(40)]
        public string? Modelo { get; set; }

        /// <summary>
        /// Data de validade para a qual o valor informado vale.
        /// </summary>
        [Required]
        public DateTime? DtaValidade { get; set; }

        /// <summary>
        /// Combustível do veículo - [F = Flex / A = Álcool / G = Gasolina / D = Diesel / E = Elétrico / H = Híbrido]
        /// </summary>
        [Required]
        public char Combustivel { get; set; }

        /// <summary>
        /// Kilometragem do veículo.
        /// </summary>
        public int? Kilometragem { get; set; }

        /// <summary>
        /// Placa do veículo.
        /// </summary>
        [Required]
        [MaxLength(7)]
        public string Placa { get; set; }

        /// <summary>
        /// Ano do modelo do veículo.
        /// </summary>
        public int? AnoModelo{ get; set; }

        /// <summary>
        /// Ano de fabricação do veículo.
        /// </summary>
        public int? AnoFabricacao { get; set; }

        /// <summary>
        /// Possui recibo de transferência. [S = Sim / N = Não]
        /// </summary>
        public char? ReciboTrans { get; set; }

        /// <summary>
        /// IPVA está pago [S = Sim / N = Não]
        /// </summary>
        public char? IpvaPago { get; set; }

        /// <summary>
        /// Código do cliente.
        /// </summary>
        [Required]
        public int Cliente { get; set; }

        /// <summary>
        /// Indica se o licenciamento do VEI_AVALIACAO está pago. [S = Sim / N = Não]
        /// </summary>
        public char? LicenciamentoPago { get; set; }

        /// <summary>
        /// Código da empresa do Vendedor.
        /// </summary>
        public int? EmpresaVendedor { get; set; }

        /// <summary>
        /// Código da Revenda do Vendedor.
        /// </summary>
        public int? RevendaVendedor { get; set; }

        /// <summary>
        /// Código do Vendedor.
        /// </summary>
        public int? Vendedor { get; set; }

        /// <summary>
        /// Veículo está elegível ao seguro premium da Renault. [S = Sim / N = Não]
        /// </summary>
        public char? ElegivelRenault { get; set; }

        /// <summary>
        /// Identificador do veículo adicional - Obs.: Nomenclatura: BELTARO_ID_TIPO_VEICULO
        /// </summary>
        public long? IdTipoVeiculo { get; set; }

        /// <summary>
        /// Informa o valor da primeira avaliação.
        /// </summary>
        public decimal? ValPrimeiraAvaliacao { get; set; }

        /// <summary>
        /// CHASSI do veículo.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// Informa o valor base que o cliente gostaria para o automóvel avaliado.
        /// </summary>
        public decimal? ValBaseCliente { get; set; }

        /// <summary>
        /// Código da cor.
        /// </summary>
        [MaxLength(10)]
        public string Cor { get; set; }
        /// <summary>
        /// No length limit or comment applies to this field; it holds the CNPJ sent with the
        /// appraisal.
        /// </summary>
        public string? CNPJ { get; set; }
    }
}
