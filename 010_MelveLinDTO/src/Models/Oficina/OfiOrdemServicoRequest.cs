/*
 * Defines a search filter for service orders whose enums are nested inside the class. Three codes
 * carry Required error messages, and every other member is nullable. A null therefore stays
 * distinct from any value, including each enum's zero member.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoRequest
    {
        /// <summary>
        /// These three ints are the only non-nullable members, so an absent value arrives as 0.
        /// </summary>
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }
        [Required(ErrorMessage = "Código do usuário não informado!")]
        public int CodigoUsuario { get; set; }

        public int? CodigoCliente { get; set; }
        public string? Placa { get; set; }
        public long? CodigoContato { get; set; }
        public int? NumeroOS { get; set; }
        public string? Chassi { get; set; }
        public string? SelRegistroCategoriaOS { get; set; }
        public int? CodigoVendedor { get; set; }
        public string? SelRegistroDepartamento { get; set; }
        public string? SelRegistroMarca { get; set; }
        
        /// <summary>
        /// The enum filters are nullable, so null differs from Todas or Ambos, which are the zero
        /// members.
        /// </summary>
        public EnumSituacaoOS? SituacaoOS { get; set; }
        public EnumSituacaoLanctos? SituacaoLanctos { get; set; }
        public EnumTipoOS? TipoOS { get; set; }
        public EnumSituacaoTipoOS? SituacaoTipoOS { get; set; }
        public EnumSituacaoFranquia? SituacaoFranquia { get; set; }
        public bool? OSInstalacaoAcessorios { get; set; }
        public bool? SomenteOSVencidas { get; set; }
        public bool? OSComPecasPendentes { get; set; }

        /// <summary>
        /// Each date range comes as separate initial and final members, and nothing here checks
        /// that the initial date precedes the final one.
        /// </summary>
        public DateTime? DataInicialAberturaOS { get; set; }
        public DateTime? DataFinalAberturaOS { get; set; }
        public DateTime? DataInicialEncerramentoTipoOS { get; set; }
        public DateTime? DataFinalEncerramentoTipoOS { get; set; }
        public DateTime? DataInicialEncerramentoFranquia { get; set; }
        public DateTime? DataFinalEncerramentoFranquia { get; set; }
        public bool? SomenteOSNotaServicoCanceladaComPecasPendentesDevolucao { get; set; }
        public DateTime? DataInicialNFPecasPendentesDevolucao { get; set; }
        public DateTime? DataFinalNFPecasPendentesDevolucao { get; set; }
        public EnumStatusGarantiaILS? StatusGarantiaILS { get; set; }
        public bool? SomenteEnviosComErro { get; set; }

        /// <summary>
        /// From outside this class, these nested enums are written as
        /// OfiOrdemServicoRequest.EnumSituacaoOS and so on.
        /// </summary>
        public enum EnumSituacaoOS
        {
            Todas = 0,
            Aberta = 1,
            Encerrada = 2,
            Cancelada = 3,
        }
        /// <summary>
        /// With no explicit values, Ambos is 0, Aberto 1 and Fechado 2, so reordering the members
        /// changes the numbers.
        /// </summary>
        public enum EnumSituacaoLanctos
        {
            Ambos,
            Aberto,
            Fechado
        }
        public enum EnumTipoOS
        {
            Todas = 0,
            Externa = 1,
            Interna = 2,
            Garantia = 3,
            Revisao = 4
        }
        /// <summary>
        /// By position, Aberta is 0 and Fechada is 1.
        /// </summary>
        public enum EnumSituacaoTipoOS
        {
            Aberta,
            Fechada
        }
        public enum EnumSituacaoFranquia
        {
            Todas = 0,
            Aberta = 1,
            Fechada = 2,
            Cancelada = 3
        }
        /// <summary>
        /// By position, AguardandoRetorno is 0, RetornoRecebido 1 and NaoEnviado 2.
        /// </summary>
        public enum EnumStatusGarantiaILS
        {
            AguardandoRetorno,
            RetornoRecebido,
            NaoEnviado
        }
    }
}
