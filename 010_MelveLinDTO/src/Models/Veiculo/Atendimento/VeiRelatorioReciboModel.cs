/*
 * Defines the search filter and the result row for issued receipts.
 * VeiParametrosRecibosEmitidosModel requires only Empresa and leaves the receipt number, client
 * text and date bounds optional. VeiRecibosEmitidosModel combines proposal, vehicle, payment,
 * title, client and receipt columns into one row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class VeiParametrosRecibosEmitidosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        public int? Recibo { get; set; }

        /// <summary>
        /// ClienteRecibo is a string in this filter but an int in the result row.
        /// </summary>
        public string ClienteRecibo { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }
    }

    public class VeiRecibosEmitidosModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Proposta { get; set; }

        public string Veiculo { get; set; }

        public string Modelo { get; set; }

        public char NovoUsado { get; set; }

        public string DescricaoModelo { get; set; } 

        public char Situacao { get; set; }

        public DateTime DtaEmissao { get; set; }

        public int Negociacao { get; set; }

        public int NumeroPagamento { get; set; }

        public int Condicao { get; set; }

        public string Identificacao { get; set; }

        public decimal ValPagamento { get; set; }

        public string Status { get; set; }

        public decimal ValTitulo { get; set; }

        public decimal ValPago { get; set; }

        public string NomeClienteTitulo { get; set; }

        public DateTime? DtaVencimento { get; set; }

        public string DesPagamento { get; set; }

        public char SituacaoPag { get; set; }

        public long? Titulo { get; set; }

        public string Tipo { get; set; }

        public int? ClienteTitulo { get; set; }

        public int? Recibo { get; set; }

        public int Departamento { get; set; }

        public string NomeCliente { get; set; }

        public int? DddTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? Ramal { get; set; }

        public long? Celular { get; set; }

        public int Cliente { get; set; }

        public string NomeVendedor { get; set; }

        /// <summary>
        /// DtaRecibo and ClienteRecibo are non-nullable here, unlike in VeiReciboPropostaModel, so
        /// a row without them reads as DateTime.MinValue and 0.
        /// </summary>
        public DateTime DtaRecibo { get; set; }

        public decimal? ValDinheiro { get; set; }

        public int ClienteRecibo { get; set; }

        public string Observacao { get; set; }

        public decimal? ValCheque { get; set; }
        
        /// <summary>
        /// Kept separate from Titulo, so a row can hold two title numbers.
        /// </summary>
        public long? TituloRecebido { get; set; }

        public int? UsuarioRecibo { get; set; }

        public string NomeClienteRecibo { get; set; }
    }
}
