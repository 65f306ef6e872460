using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Key shared by order models: company plus order number.
    /// </summary>
    public class VeiDadosPedidoBaseModel
    {
        /// <summary>
        /// Código da Empresa.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Número do Pedido.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("PEDIDO")]
        public int Pedido { get; set; }
    }

    /// <summary>
    /// Factory vehicle order, keyed by the inherited company and order number. DataAnnotations
    /// enforce required fields, lengths and the code sets below when the model is validated.
    /// </summary>
    public class VeiDadosPedidoModel : VeiDadosPedidoBaseModel
    {
        /// <summary>
        /// Código de Cor Externa do Veiculo.
        /// </summary> 
        [Required]
        [MaxLength(10)]
        [Column("COR")]
        public string Cor { get; set; }

        /// <summary>
        /// Código do modelo do Veiculo.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        /// <summary>
        /// Revenda de Origem do Veiculo (Matriz).
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA_ORIGEM")]
        public int RevendaOrigem { get; set; }

        /// <summary>
        /// Tipo de Venda do Pedido.
        /// </summary>
        [Required]
        [MaxLength(1)]
        [Column("TIPO_PEDIDO")]
        [RegularExpression("[EINRF]", ErrorMessage = "E -> Extra I -> Internet N -> Normal R -> Reserva F -> FirmOrder")]
        public string TipoPedido { get; set; }

        /// <summary>
        /// Ano de Fabricação do Veiculo.
        /// </summary>
        [Required]
        [Range(1, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        /// <summary>
        /// Ano Modelo do Veiculo.
        /// </summary>
        [Required]
        [Range(1, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        /// <summary>
        /// Combustivel do Veiculo.
        /// </summary>
        [Required]
        [Column("COMBUSTIVEL")]
        public string Combustivel { get; set; }

        /// <summary>
        /// Código do Acabamento do Veiculo.
        /// </summary>
        [MaxLength(4)]
        [Column("ACABAMENTO")]
        public string Acabamento { get; set; }

        /// <summary>
        /// Data Provável do Veiculo.
        /// </summary>
        [Column("DTA_PROVAVEL")]
        public DateTime? DtaProvavel { get; set; }

        /// <summary>
        /// Data Programada do Veiculo.
        /// </summary>
        [Column("DTA_PROGRAMADA")]
        public DateTime? DtaProgramada { get; set; }

        /// <summary>
        /// Data Fatura do Veiculo.
        /// </summary>
        [Column("DTA_FATURA")]
        public DateTime? DtaFatura { get; set; }

        /// <summary>
        /// Pedido Fabrica do Veiculo.
        /// </summary>
        [MaxLength(10)]
        [Column("PEDIDO_FABRICA")]
        public string PedidoFabrica { get; set; }

        /// <summary>
        /// Revenda Nota Fiscal.
        /// </summary>
        [Column("REVENDA_NOTA_FISCAL")]
        public int? RevendaNotaFiscal { get; set; }

        /// <summary>
        /// Numero nota fiscal.
        /// </summary>
        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Serie nota fiscal.
        /// </summary>
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Tipo Transação nota fiscal.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Contador nota fiscal.
        /// </summary>
        [Column("CONTADOR")]
        public int? Contador { get; set; }
        
        /// <summary>
        /// Revenda vendedor reserva.
        /// </summary>
        [Column("REVENDA_RESERVA")]
        public int? RevendaReserva { get; set; }

        /// <summary>
        /// Cliente Reserva.
        /// </summary>
        [Column("CLIENTE_RESERVA")]
        public int? ClienteReserva { get; set; }

        /// <summary>
        /// Vendedor da reserva.
        /// </summary>
        [Column("VENDEDOR_RESERVA")]
        public int? VendedorReserva { get; set; }

        /// <summary>
        /// Data Fim da reserva.
        /// </summary>
        [Column("DTA_FIM_RESERVA")]
        public DateTime? DtaFimReserva { get; set; }

        /// <summary>
        /// Observação da reserva.
        /// </summary>
        [MaxLength(40)]
        [Column("OBSERVACAO_RESERVA")]
        public string ObservacaoReserva { get; set; }

        /// <summary>
        /// Situação do pedido.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SITUACAO")]
        [RegularExpression("[0-9]", ErrorMessage = "0 -> Solicitado  1 -> Encaminhado  2 -> Faturado  3 -> Implantado  4 -> Lista Espera  5 -> Planejado 8 -> Cancelado (Para SELROZO = Estoque de veículo)  9 -> Encerrado")]
        public int Situacao { get; set; }

        /// <summary>
        /// Chassi do Veiculo.
        /// </summary>
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }

        /// <summary>
        /// Tipo de Pedido da GM
        /// </summary>
        [Column("TIPO_PEDIDO_GM")]
        public int? TipoPedidoGm { get; set; }

        /// <summary>
        /// Código de ordem de produção.
        /// </summary>
        [MaxLength(8)]
        [Column("ORDEM_PRODUCAO")]
        public string OrdemProducao { get; set; }

        /// <summary>
        /// Codigo da Cabina do Veiculo.
        /// </summary>
        [MaxLength(10)]
        [Column("CABINA")]
        public string Cabina { get; set; }
        
        /// <summary>
        /// Codigo do Cambio do Veiculo.
        /// </summary>
        [MaxLength(10)]
        [Column("CAMBIO")]
        public string Cambio { get; set; }
        
        /// <summary>
        /// Codigo do Diferenal do Veiculo.
        /// </summary>
        [MaxLength(20)]
        [Column("DIFERENCIAL")]
        public string Diferencial { get; set; }
        
        /// <summary>
        /// Codigo do Motor de Veiculo.
        /// </summary>
        [MaxLength(21)]
        [Column("MOTOR")]
        public string Motor { get; set; }
        
        /// <summary>
        /// Codigo de Cor Interna do Veiculo.
        /// </summary>
        [MaxLength(10)]
        [Column("COR_INTERNA")]
        public string CorInterna { get; set; }

        /// <summary>
        /// Código da Chave de realização do Pedido de Vendas
        /// </summary>
        [MaxLength(10)]
        [Column("COD_CHAVE")]
        public string CodChave { get; set; }

        /// <summary>
        /// Data do Pedido
        /// </summary>
        [Column("DTA_PEDIDO")]
        public DateTime? DtaPedido { get; set; }

        /// <summary>
        /// Data de Liberação de Pedido.
        /// </summary>
        [Column("DTA_LIBERACAO")]
        public DateTime? DtaLiberacao { get; set; }

        /// <summary>
        /// Data de Funilaria do Veiculo.
        /// </summary>
        [Column("DTA_FUNILARIA")]
        public DateTime? DtaFunilaria { get; set; }

        /// <summary>
        /// Data de Montagem do Veiculo.
        /// </summary>
        [Column("DTA_MONTAGEM")]
        public DateTime? DtaMontagem { get; set; }

        /// <summary>
        /// Prioridade do pedido.
        /// </summary>
        [Column("PRIORIDADE")]
        public int? Prioridade { get; set; }

        /// <summary>
        /// Opcionais do Veiculo.
        /// </summary>
        [MaxLength(50)]
        [Column("OPCIONAIS")]
        public string Opcionais { get; set; }

        /// <summary>
        /// Valor do Pedido.
        /// </summary>
        [Column("VALOR_PED")]
        public decimal? ValorPed { get; set; }

        /// <summary>
        /// Observação do pedido.
        /// </summary>
        [MaxLength(100)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// Valor de Pedido.
        /// </summary>
        [Column("VAL_PEDIDO")]
        public decimal? ValPedido { get; set; }

        /// <summary>
        /// Tipo de Cadastro.
        /// </summary>
        [Column("TIPO_CADASTRO")]
        public char? TipoCadastro { get; set; }

        /// <summary>
        /// Numero de proposta de veiculo no fusca.
        /// </summary>
        [Column("NRO_DN_PROPOSTA_VEIC")]
        public int? NroDnPropostaVeic { get; set; }

        /// <summary>
        /// Numero nota fiscal da LORNEREN.
        /// </summary>
        [Column("NOTA_FISCAL_LORNEREN")]
        public int? NotaFiscalLorneren { get; set; }

        /// <summary>
        /// Status de transferencia.
        /// </summary>
        [Column("STATUS_TRANSFERENCIA")]
        public char? StatusTransferencia { get; set; }

        /// <summary>
        /// Data de faturamento da nota.
        /// </summary>
        [Column("DTA_FATURAMENTO_NOTA")]
        public DateTime? DtaFaturamentoNota { get; set; }

        /// <summary>
        /// Ordem de pedido do veiculo.
        /// </summary>
        [Column("ORDEM_PEDIDO")]
        [Range(0, 999999)]
        public int? OrdemPedido { get; set; }

        /// <summary>
        /// Chassi confirmado do veiculo = 'S' Confirmado = 'N' Não confirmado.
        /// </summary>
        [Column("CHASSI_CONFIRMADO")]
        public char? ChassiConfirmado { get; set; }

        /// <summary>
        /// Data da validação do pedido.
        /// </summary>
        [Column("DTA_VALIDACAO")]
        public DateTime? DtaValidacao { get; set; }

        /// <summary>
        /// Data da revalidação do pedido.
        /// </summary>
        [Column("DTA_REVALIDACAO")]
        public DateTime? DtaRevalidacao { get; set; }
    }
}
