/*
 * Filter input and result row for the insert-side vehicle search:
 * AgendaEntregaVeiculosConsultaInserirModel wraps a ParametrosConsultaInserirModel date range and
 * situation filters, and each match comes back as an AgendaEntregaVeiculosResultadoInserirModel.
 */
using System;
using System.Runtime.CompilerServices;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AgendaEntregaVeiculosConsultaInserirModel
    {
        public bool TodaEmpresa;
        public string? Vendedor;
        public string? EmpresaRevendaSel;
        /// <summary>
        /// NovoUsado is an int in this filter but a string in the result row, so the two cannot be
        /// compared directly.
        /// </summary>
        public int NovoUsado;
        public ParametrosConsultaInserirModel? Consulta;
    }

    public class ParametrosConsultaInserirModel
    {
        public DateTime? DataInicio;
        public DateTime? DataFim;
        public string? SituacaoProposta;
        public string? SituacaoVeiculo;
        public string? CodigoVeiculo;
    }

    public class AgendaEntregaVeiculosResultadoInserirModel
    {
        public int Usuario;
        public string? VendedorNome;
        public string? Cliente;
        public int Empresa;
        public int Revenda;
        public int Proposta;
        public string? SituacaoProposta;
        public string? Veiculo;
        public string? SituacaoVeiculo;
        public string? Modelo;
        public DateTime? DataEmissaoProposta;
        public DateTime? DataVenda;
        public string? Entrega;
        public string? Localizacao;
        public string? Identificacao;
        public string? TipoVenda;
        public string? NovoUsado;
    }
}
