/*
 * Defines read shapes for one record: status fields, main data, FichaHistoricoModel and
 * FichaPendenciaModel rows, and TransferenciaModel. Most values are strings, so PrevisaoEntrega,
 * DataHora and DataAgendamento reach the client as text rather than DateTime. The types hold data
 * only and share no state.
 */
using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class StatusFichaAtendimentoModel
    {
        public string Temperatura { get; set; }

        /// <summary>
        /// DtaAbertura is the only DateTime here and is non-nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DtaAbertura { get; set; }

        public string FormaContatoAbertura { get; set; }

        public string StatusQualificacao { get; set; }

        public string StatusApresentacaoProduto { get; set; }

        public string StatusTestDrive { get; set; }

        public string StatusNegociacao { get; set; }

        public string StatusPedidoFatura { get; set; }

        public string StatusLiberacao { get; set; }

        public string StatusEntrega { get; set; }

        public string StatusEmplacamento { get; set; }
        
        public string StatusFollowUp { get; set; }

        /// <summary>
        /// VendaGerente is a bool, but PossuiDevolucaoAtiva is a string, so that flag travels as
        /// text rather than true or false.
        /// </summary>
        public bool VendaGerente { get; set; }

        public string PossuiDevolucaoAtiva { get; set; }

        public string StatusColaboracaoVendasPosVendas { get; set; }
    }

    public class FichaAtendimentoModel
    {
        public string Temperatura { get; set; }

        /// <summary>
        /// PrevisaoEntrega is a string here but DateTime? in AtualizaFichaAtendimentoModel, and
        /// FamiliaInteresse is int where that model's Familia is int?, so values read here need
        /// converting before they are sent back.
        /// </summary>
        public string PrevisaoEntrega { get; set; }

        public string PrevisaoEmplacamento { get; set; }

        public int Cliente { get; set; }

        public string NomeCliente { get; set; }

        public int Interesse { get; set; }

        public int FamiliaInteresse { get; set; }

        public string ModeloInteresse { get; set; }

        public string CorExternaInteresse { get; set; }

        public string CorInternaInteresse { get; set; }

        public long? CodigoMarca { get; set; }
        
        public long? CodigoModelo { get; set; }
        
        public int? AnoModelo { get; set; }
        
        public long? VersaoModelo { get; set; }
             
        public bool TemProposta { get; set; }
    }
    
    public class FichaHistoricoModel
    {
        public string DataHora { get; set; }
 
        public string Atividade { get; set; }

        public string Usuario { get; set; }

        public string Comentario { get; set; }

        public string FormaContato { get; set; }
    }

    public class FichaPendenciaModel
    {
        public string DataAgendamento { get; set; }

        public string Atividade { get; set; }

        public string Comentario { get; set; }
    }

    public class TransferenciaModel
    {
        public string NomeUsario { get; set; }
        
        /// <summary>
        /// Reuses FatVendedorModel from the Faturamento namespace; the list has no initializer and
        /// is null until set.
        /// </summary>
        public System.Collections.Generic.List<MelveLin.DTO.Models.Faturamento.FatVendedorModel> ListVendedores { get; set; }
    }
}
